/*
 * Declares a COM interface through which managed code drives a line object that lives in native
 * code. ComImport together with the InternalCall/Runtime method attributes means the runtime
 * supplies every member body, so each call is forwarded to the native object through a
 * runtime-callable wrapper. The CLR builds the vtable from the members in declaration order, so
 * inserting, removing or reordering a member shifts every later slot for early-bound callers.
 * Late-bound callers use the DispId values instead, so those must also stay unchanged. The
 * MarshalAs attributes fix the native types, such as 32-bit I4, 16-bit I2, BSTR, VARIANT and
 * VARIANT_BOOL.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace PBSymLib
{
	/// <summary>
	/// The Guid is the interface ID used in QueryInterface, so casting a COM object to this
	/// interface throws InvalidCastException if the native object does not answer to this exact ID.
	/// The flags mark the interface as dual, meaning reachable both by vtable and IDispatch, and as
	/// hidden from type-library browsers.
	/// </summary>
	[ComImport, TypeLibType((short) (TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FHidden)), Guid("DB9AD22B-2F16-4509-87C7-66CBC06B551E")]
	public interface IDualLine_v3_015 : IDualLine_v2_3
	{
		/// <summary>
		/// The getter and setter share one DispId; IDispatch tells them apart by the property-get
		/// or property-put invoke flag, not by separate IDs. The value crosses as a plain 32-bit
		/// integer, and this declaration imposes no range on it.
		/// </summary>
		[DispId(65537)]
		int BackgroundColor
		{
			[return: MarshalAs(UnmanagedType.I4)]
			[DispId(65537), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			get;
			[param: In, MarshalAs(UnmanagedType.I4)]
			[DispId(65537), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			set;
		}

		[DispId(65538)]
		int FillColor
		{
			[return: MarshalAs(UnmanagedType.I4)]
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(65538)]
			get;
			[param: In, MarshalAs(UnmanagedType.I4)]
			[DispId(65538), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			set;
		}

		[DispId(65539)]
		int LineColor
		{
			[return: MarshalAs(UnmanagedType.I4)]
			[DispId(65539), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			get;
			[param: In, MarshalAs(UnmanagedType.I4)]
			[DispId(65539), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			set;
		}

		/// <summary>
		/// Read-only: the returned interface pointer is wrapped in a runtime-callable wrapper that
		/// keeps the native object alive until it is released or collected.
		/// </summary>
		[DispId(65540)]
		IDualLineStyle LineStyle { [return: MarshalAs(UnmanagedType.Interface)] [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(65540)] get; }

		[DispId(65541)]
		IDualApplication Application { [return: MarshalAs(UnmanagedType.Interface)] [DispId(65541), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; }

		/// <summary>
		/// Container is marshaled only as IDispatch, so callers get a bare object and must cast it
		/// or call it late-bound.
		/// </summary>
		[DispId(65542)]
		object Container { [return: MarshalAs(UnmanagedType.IDispatch)] [DispId(65542), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; }

		/// <summary>
		/// EndTime is read-only here as a BSTR string.
		/// </summary>
		[DispId(65543)]
		string EndTime { [return: MarshalAs(UnmanagedType.BStr)] [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(65543)] get; }

		[DispId(65544)]
		IDualFont Font { [return: MarshalAs(UnmanagedType.Interface)] [DispId(65544), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; }

		[DispId(65545)]
		string Name
		{
			[return: MarshalAs(UnmanagedType.BStr)]
			[DispId(65545), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			get;
			[param: In, MarshalAs(UnmanagedType.BStr)]
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(65545)]
			set;
		}

		[DispId(65546)]
		object Parent { [return: MarshalAs(UnmanagedType.IDispatch)] [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(65546)] get; }

		/// <summary>
		/// PtCount is read-only here as a 32-bit value.
		/// </summary>
		[DispId(65547)]
		int PtCount { [return: MarshalAs(UnmanagedType.I4)] [DispId(65547), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; }

		[DispId(65548)]
		string StartTime { [return: MarshalAs(UnmanagedType.BStr)] [DispId(65548), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; }

		[DispId(65549)]
		int Type { [return: MarshalAs(UnmanagedType.I4)] [DispId(65549), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; }

		/// <summary>
		/// VariantBool marshaling maps a 16-bit VARIANT_BOOL, where true is -1, to a managed bool.
		/// </summary>
		[DispId(65550)]
		bool IsMultiState { [return: MarshalAs(UnmanagedType.VariantBool)] [DispId(65550), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; }

		/// <summary>
		/// The capability ID is passed by value as a 32-bit integer; the bool result has no
		/// explicit MarshalAs, so it uses the runtime's default bool marshaling for COM interfaces.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		[DispId(65551)]
		bool GetCapability([param: MarshalAs(UnmanagedType.I4), In] int lCapabilityID);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.BStr)]
		[DispId(65552)]
		string GetTagName([param: In, MarshalAs(UnmanagedType.I4)] int lTagNumber);

		/// <summary>
		/// Hidden variant of value reading: both VARIANT arguments are passed in by value, so
		/// nothing comes back through them, unlike GetValue further down, which returns date and
		/// status through out parameters.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		[TypeLibFunc((short) (TypeLibFuncFlags.FHidden))]
		[return: MarshalAs(UnmanagedType.Struct)]
		[DispId(65553)]
		object _xGetValue([param: MarshalAs(UnmanagedType.Struct), In] object vrDate, [param: In, MarshalAs(UnmanagedType.Struct)] object vrStatus);

		/// <summary>
		/// SetName takes the name as an input BSTR and reports its outcome only through the bool
		/// result.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		[DispId(65554)]
		bool SetName([param: In, MarshalAs(UnmanagedType.BStr)] string lpszName);

		/// <summary>
		/// Start time comes first, then end time, both as BSTR strings; the interface does not say
		/// what string format the native side parses.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		[DispId(65555)]
		bool SetTimeRange([param: In, MarshalAs(UnmanagedType.BStr)] string lpszStartTime, [param: In, MarshalAs(UnmanagedType.BStr)] string lpszEndTime);

		/// <summary>
		/// Hidden geometry property exchanged as a 16-bit short, so values outside -32768 to 32767
		/// cannot be passed through it. The same applies to _xLeft, _xHeight and _xWidth.
		/// </summary>
		[DispId(-2147397625)]
		short _xTop
		{
			[return: MarshalAs(UnmanagedType.I2)]
			[TypeLibFunc((short) (TypeLibFuncFlags.FHidden)), DispId(-2147397625)]
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			get;
			[param: In, MarshalAs(UnmanagedType.I2)]
			[TypeLibFunc((short) (TypeLibFuncFlags.FHidden)), DispId(-2147397625)]
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			set;
		}

		[DispId(-2147397624)]
		short _xLeft
		{
			[return: MarshalAs(UnmanagedType.I2)]
			[TypeLibFunc((short) (TypeLibFuncFlags.FHidden)), DispId(-2147397624)]
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			get;
			[param: In, MarshalAs(UnmanagedType.I2)]
			[DispId(-2147397624), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), TypeLibFunc((short) (TypeLibFuncFlags.FHidden))]
			set;
		}

		[DispId(-2147397623)]
		short _xHeight
		{
			[return: MarshalAs(UnmanagedType.I2)]
			[TypeLibFunc((short) (TypeLibFuncFlags.FHidden)), DispId(-2147397623)]
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			get;
			[param: In, MarshalAs(UnmanagedType.I2)]
			[DispId(-2147397623), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), TypeLibFunc((short) (TypeLibFuncFlags.FHidden))]
			set;
		}

		[DispId(-2147397616)]
		short _xWidth
		{
			[return: MarshalAs(UnmanagedType.I2)]
			[DispId(-2147397616), TypeLibFunc((short) (TypeLibFuncFlags.FHidden)), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			get;
			[param: In, MarshalAs(UnmanagedType.I2)]
			[TypeLibFunc((short) (TypeLibFuncFlags.FHidden)), DispId(-2147397616)]
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			set;
		}

		/// <summary>
		/// Selected is read and written as a VARIANT_BOOL.
		/// </summary>
		[DispId(-2147397628)]
		bool Selected
		{
			[return: MarshalAs(UnmanagedType.VariantBool)]
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(-2147397628)]
			get;
			[param: In, MarshalAs(UnmanagedType.VariantBool)]
			[DispId(-2147397628), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			set;
		}

		/// <summary>
		/// GetMultiState returns the result wrapped as an IDualMultiState interface.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.Interface)]
		[DispId(65556)]
		IDualMultiState GetMultiState();

		/// <summary>
		/// Both the argument and the result cross as IDispatch, so any object passed must be
		/// exposable to COM as IDispatch. The result comes back as an untyped object.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.IDispatch)]
		[DispId(65557)]
		object SetMultiState([MarshalAs(UnmanagedType.IDispatch), In] object idisp);

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		[DispId(65558)]
		bool MakeStatic();

		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		[DispId(65559)]
		bool DefineMSProperties();

		/// <summary>
		/// The date and status come back through out parameters marshaled as VARIANTs, and the
		/// return value is a VARIANT too. The managed types boxed inside the three objects depend
		/// on what the native side stores, so callers should check them before casting.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.Struct)]
		[DispId(65560)]
		object GetValue([MarshalAs(UnmanagedType.Struct)] out object vrDate, [MarshalAs(UnmanagedType.Struct)] out object vrStatus);

		/// <summary>
		/// Rotation is a 16-bit short in both directions, limited to -32768 through 32767.
		/// </summary>
		[DispId(65561)]
		short Rotation
		{
			[return: MarshalAs(UnmanagedType.I2)]
			[DispId(65561), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			get;
			[param: In, MarshalAs(UnmanagedType.I2)]
			[DispId(65561), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			set;
		}

		/// <summary>
		/// Visible uses a negative DispId, like Enabled, Selected and the hidden geometry members,
		/// and is exchanged as a VARIANT_BOOL.
		/// </summary>
		[DispId(-2147397626)]
		bool Visible
		{
			[return: MarshalAs(UnmanagedType.VariantBool)]
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(-2147397626)]
			get;
			[param: In, MarshalAs(UnmanagedType.VariantBool)]
			[DispId(-2147397626), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			set;
		}

		[DispId(-2147397627)]
		bool Enabled
		{
			[return: MarshalAs(UnmanagedType.VariantBool)]
			[DispId(-2147397627), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			get;
			[param: In, MarshalAs(UnmanagedType.VariantBool)]
			[DispId(-2147397627), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			set;
		}

		/// <summary>
		/// EnableScript is read and written as a VARIANT_BOOL.
		/// </summary>
		[DispId(65562)]
		bool EnableScript
		{
			[return: MarshalAs(UnmanagedType.VariantBool)]
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(65562)]
			get;
			[param: In, MarshalAs(UnmanagedType.VariantBool)]
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(65562)]
			set;
		}

		/// <summary>
		/// The tag name is passed as an input BSTR, and the result is wrapped as an IDualMultiState
		/// interface.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.Interface)]
		[DispId(65563)]
		IDualMultiState CreateMultiState([param: In, MarshalAs(UnmanagedType.BStr)] string TagName);

		/// <summary>
		/// The enum crosses as its 32-bit integer value, so pbFlipType members must keep the same
		/// numbers the native side expects.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		[DispId(65564)]
		bool Flip([param: MarshalAs(UnmanagedType.I4), In] pbFlipType FlipType);

		/// <summary>
		/// C# allows a property to share its type's name; inside this interface, the name Endpoints
		/// alone resolves to the property, so the type may need qualifying. DispId 1 is the only
		/// small positive ID here.
		/// </summary>
		[DispId(1)]
		Endpoints Endpoints
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[return: MarshalAs(UnmanagedType.Interface)]
			[DispId(1)]
			get;
		}

		/// <summary>
		/// TypeModifier is a read-write BSTR property whose getter and setter share a single
		/// DispId.
		/// </summary>
		[DispId(65565)]
		string TypeModifier
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[return: MarshalAs(UnmanagedType.BStr)]
			[DispId(65565)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[param: In, MarshalAs(UnmanagedType.BStr)]
			[DispId(65565)]
			set;
		}

		/// <summary>
		/// NamedValues, Layers and ConnectionPoints below are read-only properties that return
		/// interface wrappers.
		/// </summary>
		[DispId(65566)]
		IDualNamedValues NamedValues
		{
			[return: MarshalAs(UnmanagedType.Interface)]
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(65566)]
			get;
		}

		[DispId(65567)]
		IDualLayers Layers
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[return: MarshalAs(UnmanagedType.Interface)]
			[DispId(65567)]
			get;
		}

		[DispId(65568)]
		IDualConnectionPoints ConnectionPoints
		{
			[return: MarshalAs(UnmanagedType.Interface)]
			[DispId(65568), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			get;
		}

		/// <summary>
		/// IsAttachedToConnector and IsConnected are separate read-only flags, each with its own
		/// DispId.
		/// </summary>
		[DispId(65569)]
		bool IsAttachedToConnector
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(65569)]
			[return: MarshalAs(UnmanagedType.VariantBool)]
			get;
		}

		[DispId(65570)]
		bool IsConnected
		{
			[return: MarshalAs(UnmanagedType.VariantBool)]
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(65570)]
			get;
		}

		/// <summary>
		/// GetConnectors takes no arguments and returns an IDualConnectors interface wrapper.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.Interface)]
		[DispId(65571)]
		IDualConnectors GetConnectors();

		[DispId(65572)]
		IDualSymbolAttachments SymbolAttachments
		{
			[return: MarshalAs(UnmanagedType.Interface)]
			[DispId(65572), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			get;
		}

		/// <summary>
		/// IsAttachedToSymbol is a read-only flag that sits next to AttachedToSymbol, which returns
		/// the symbol object.
		/// </summary>
		[DispId(65573)]
		bool IsAttachedToSymbol
		{
			[return: MarshalAs(UnmanagedType.VariantBool)]
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(65573)]
			get;
		}

		[DispId(65574)]
		IDualSymbol AttachedToSymbol
		{
			[return: MarshalAs(UnmanagedType.Interface)]
			[DispId(65574), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			get;
		}

		/// <summary>
		/// Although named for a connector, this property is typed as IDualSymbol, the same type
		/// AttachedToSymbol returns.
		/// </summary>
		[DispId(65575)]
		IDualSymbol AttachedToConnector
		{
			[return: MarshalAs(UnmanagedType.Interface)]
			[DispId(65575), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			get;
		}

		/// <summary>
		/// The result is marshaled only as IUnknown, so the caller receives an untyped object and
		/// must cast it to whatever COM interface it expects. That cast succeeds only if the native
		/// object answers QueryInterface for that interface.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.IUnknown)]
		[DispId(65576)]
		object GetPIValue();
	}
}
