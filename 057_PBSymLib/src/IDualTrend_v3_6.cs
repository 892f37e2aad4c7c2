/*
 * Declares a COM dual interface for a trend object that lives in COM, with properties and methods
 * covering traces, cursors, scales, time ranges, position, tags and attachments. No member has a
 * managed body: the runtime forwards each call to the COM object. Early-bound calls go through the
 * vtable in the order the members are declared here, and late-bound calls go through IDispatch
 * using each member's DispId. Every argument and result is converted by its MarshalAs setting:
 * strings cross as BSTR, bool as VARIANT_BOOL, object as VARIANT, IDispatch or IUnknown, and each
 * integer has a fixed width. The interface declares no fields, so all state lives in the COM
 * object.
 */
namespace PBSymLib
{
	using System.Runtime.CompilerServices;
	using System.Runtime.InteropServices;
	using System;
	
	
	/// <summary>
	/// ComImport with this Guid makes the Guid the IID the runtime asks for when a COM object
	/// reference is cast to this interface; if the object does not implement it, the cast throws
	/// InvalidCastException. FDual and FDispatchable allow both vtable and IDispatch calls, and
	/// FHidden hides the interface from type-library browsers. The runtime builds this interface's
	/// vtable only from the members declared in this body, in order. Inserting, removing or
	/// reordering a member shifts every later slot, so early-bound calls would land on the wrong
	/// COM method.
	/// </summary>
	[TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
	[Guid("C2E409ED-EBD8-4F37-8DD1-CF79AF55E2F7")]
	[ComImport()]
	public interface IDualTrend_v3_6 : IDualTrend_v3_5
	{
		
		/// <summary>
		/// Both accessors carry the property's DispId, so a late-bound get and a late-bound put
		/// reach the same member. The value is a raw 32-bit I4, and how its bits map to a colour is
		/// up to the COM object.
		/// </summary>
		[DispId(65537)]
		int BackgroundColor
		{
			// InternalCall with MethodCodeType.Runtime leaves the accessor without a managed body.
			// No member uses PreserveSig, so a failing HRESULT from the object is thrown as an
			// exception instead of being returned.
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[return: MarshalAs(UnmanagedType.I4)]
			[DispId(65537)]
			get;
			// [In] makes the value one-way: the object receives the 32-bit value and nothing is
			// copied back to the caller.
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(65537)]
			[param: In()]
			[param: MarshalAs(UnmanagedType.I4)]
			set;
		}
		
		/// <summary>
		/// Same I4 shape as BackgroundColor; a setter has no return value, so failure can only show
		/// up as an exception.
		/// </summary>
		[DispId(65538)]
		int FillColor
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[return: MarshalAs(UnmanagedType.I4)]
			[DispId(65538)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(65538)]
			[param: In()]
			[param: MarshalAs(UnmanagedType.I4)]
			set;
		}
		
		[DispId(65539)]
		int LineColor
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[return: MarshalAs(UnmanagedType.I4)]
			[DispId(65539)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(65539)]
			[param: In()]
			[param: MarshalAs(UnmanagedType.I4)]
			set;
		}
		
		/// <summary>
		/// Read-only: the object hands back an interface pointer, which the runtime wraps so it can
		/// be used as IDualLineStyle. Style changes go through the returned object, since there is
		/// no setter.
		/// </summary>
		[DispId(65540)]
		IDualLineStyle LineStyle
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[return: MarshalAs(UnmanagedType.Interface)]
			[DispId(65540)]
			get;
		}
		
		/// <summary>
		/// Returns an interface pointer typed IDualApplication; a null pointer from the object
		/// arrives as a null reference.
		/// </summary>
		[DispId(65541)]
		IDualApplication Application
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[return: MarshalAs(UnmanagedType.Interface)]
			[DispId(65541)]
			get;
		}
		
		/// <summary>
		/// Marshaled as IDispatch into a plain object, so callers must cast it to a known COM
		/// interface or call it late-bound.
		/// </summary>
		[DispId(65542)]
		object Container
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[return: MarshalAs(UnmanagedType.IDispatch)]
			[DispId(65542)]
			get;
		}
		
		/// <summary>
		/// Read-only BSTR. Times are passed in through SetTimeRange, SetStartAndEndTime or
		/// SetUTCTimeRange.
		/// </summary>
		[DispId(65543)]
		string EndTime
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[return: MarshalAs(UnmanagedType.BStr)]
			[DispId(65543)]
			get;
		}
		
		[DispId(65544)]
		IDualFont Font
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[return: MarshalAs(UnmanagedType.Interface)]
			[DispId(65544)]
			get;
		}
		
		/// <summary>
		/// Writable through this setter and also through SetName. Only SetName reports a result, as
		/// a VARIANT_BOOL; the setter can signal failure only by an exception.
		/// </summary>
		[DispId(65545)]
		string Name
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[return: MarshalAs(UnmanagedType.BStr)]
			[DispId(65545)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(65545)]
			[param: In()]
			[param: MarshalAs(UnmanagedType.BStr)]
			set;
		}
		
		/// <summary>
		/// Like Container, an IDispatch reference typed as object.
		/// </summary>
		[DispId(65546)]
		object Parent
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[return: MarshalAs(UnmanagedType.IDispatch)]
			[DispId(65546)]
			get;
		}
		
		/// <summary>
		/// Read-only 32-bit count.
		/// </summary>
		[DispId(65547)]
		int PtCount
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[return: MarshalAs(UnmanagedType.I4)]
			[DispId(65547)]
			get;
		}
		
		[DispId(65548)]
		string StartTime
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[return: MarshalAs(UnmanagedType.BStr)]
			[DispId(65548)]
			get;
		}
		
		/// <summary>
		/// Read-only 32-bit value; what each number means is defined by the COM object.
		/// </summary>
		[DispId(65549)]
		int Type
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[return: MarshalAs(UnmanagedType.I4)]
			[DispId(65549)]
			get;
		}
		
		/// <summary>
		/// VARIANT_BOOL uses -1 for true and 0 for false; the runtime converts it to bool.
		/// </summary>
		[DispId(65550)]
		bool IsMultiState
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[return: MarshalAs(UnmanagedType.VariantBool)]
			[DispId(65550)]
			get;
		}
		
		/// <summary>
		/// The capability ID is passed as a 32-bit I4 and the answer comes back as VARIANT_BOOL.
		/// Valid IDs are not declared in this interface.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.VariantBool)]
		[DispId(65551)]
		bool GetCapability([In()] [MarshalAs(UnmanagedType.I4)] int lCapabilityID);
		
		/// <summary>
		/// A tag number goes in as I4 and a BSTR comes back. A null BSTR arrives as a null string,
		/// so callers should allow for null.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.BStr)]
		[DispId(65552)]
		string GetTagName([In()] [MarshalAs(UnmanagedType.I4)] int lTagNumber);
		
		/// <summary>
		/// Hidden, and both VARIANTs are [In] by value, so anything the object writes into them
		/// never returns to the caller. GetValue declares the same pair as out parameters and is
		/// the form that hands date and status back.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.Struct)]
		[TypeLibFunc(TypeLibFuncFlags.FHidden)]
		[DispId(65553)]
		object _xGetValue([MarshalAs(UnmanagedType.Struct)] [In()] object vrDate, [MarshalAs(UnmanagedType.Struct)] [In()] object vrStatus);
		
		/// <summary>
		/// Returns VARIANT_BOOL; unlike the Name setter, it gives the caller an explicit result.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.VariantBool)]
		[DispId(65554)]
		bool SetName([MarshalAs(UnmanagedType.BStr)] [In()] string lpszName);
		
		/// <summary>
		/// Both times cross as BSTR strings; the accepted text format is decided by the COM object.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.VariantBool)]
		[DispId(65555)]
		bool SetTimeRange([MarshalAs(UnmanagedType.BStr)] [In()] string lpszStartTime, [MarshalAs(UnmanagedType.BStr)] [In()] string lpszEndTime);
		
		/// <summary>
		/// Hidden 16-bit I2 counterpart of the int Top property, so it only spans -32768 to 32767.
		/// For example, a position of 40000 fits in Top, but (short)40000 in C# is -25536.
		/// </summary>
		[DispId(-2147397625)]
		short _xTop
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[return: MarshalAs(UnmanagedType.I2)]
			[TypeLibFunc(TypeLibFuncFlags.FHidden)]
			[DispId(-2147397625)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[TypeLibFunc(TypeLibFuncFlags.FHidden)]
			[DispId(-2147397625)]
			[param: In()]
			[param: MarshalAs(UnmanagedType.I2)]
			set;
		}
		
		/// <summary>
		/// Hidden 16-bit form, limited to -32768 through 32767 like _xTop; Left is the 32-bit I4
		/// version.
		/// </summary>
		[DispId(-2147397624)]
		short _xLeft
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[return: MarshalAs(UnmanagedType.I2)]
			[TypeLibFunc(TypeLibFuncFlags.FHidden)]
			[DispId(-2147397624)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[TypeLibFunc(TypeLibFuncFlags.FHidden)]
			[DispId(-2147397624)]
			[param: In()]
			[param: MarshalAs(UnmanagedType.I2)]
			set;
		}
		
		/// <summary>
		/// Hidden 16-bit form; Height is the 32-bit I4 version.
		/// </summary>
		[DispId(-2147397623)]
		short _xHeight
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[return: MarshalAs(UnmanagedType.I2)]
			[TypeLibFunc(TypeLibFuncFlags.FHidden)]
			[DispId(-2147397623)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[TypeLibFunc(TypeLibFuncFlags.FHidden)]
			[DispId(-2147397623)]
			[param: In()]
			[param: MarshalAs(UnmanagedType.I2)]
			set;
		}
		
		/// <summary>
		/// Hidden 16-bit form; Width is the 32-bit I4 version.
		/// </summary>
		[DispId(-2147397616)]
		short _xWidth
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[return: MarshalAs(UnmanagedType.I2)]
			[TypeLibFunc(TypeLibFuncFlags.FHidden)]
			[DispId(-2147397616)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[TypeLibFunc(TypeLibFuncFlags.FHidden)]
			[DispId(-2147397616)]
			[param: In()]
			[param: MarshalAs(UnmanagedType.I2)]
			set;
		}
		
		/// <summary>
		/// Readable and writable VARIANT_BOOL.
		/// </summary>
		[DispId(-2147397628)]
		bool Selected
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[return: MarshalAs(UnmanagedType.VariantBool)]
			[DispId(-2147397628)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(-2147397628)]
			[param: In()]
			[param: MarshalAs(UnmanagedType.VariantBool)]
			set;
		}
		
		/// <summary>
		/// Trace numbers here and in TraceCount, RemoveTrace and GetTraceIndex are 16-bit I2, so
		/// they cannot exceed 32767. Value indexes such as TraceValuesCount and nValueIndex are
		/// 32-bit.
		/// </summary>
		[DispId(1)]
		short CurrentTrace
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[return: MarshalAs(UnmanagedType.I2)]
			[DispId(1)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(1)]
			[param: In()]
			[param: MarshalAs(UnmanagedType.I2)]
			set;
		}
		
		/// <summary>
		/// Returned as a VARIANT, so the boxed CLR type follows the VARIANT type: VT_R8 becomes
		/// double and VT_EMPTY becomes null. Check the type before unboxing. CurrentScaleMax is the
		/// typed double form.
		/// </summary>
		[DispId(2)]
		object ScaleMax
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[return: MarshalAs(UnmanagedType.Struct)]
			[DispId(2)]
			get;
		}
		
		/// <summary>
		/// VARIANT result, so the same type checks as ScaleMax apply.
		/// </summary>
		[DispId(3)]
		object ScaleMin
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[return: MarshalAs(UnmanagedType.Struct)]
			[DispId(3)]
			get;
		}
		
		/// <summary>
		/// Read-only 16-bit count.
		/// </summary>
		[DispId(4)]
		short TraceCount
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[return: MarshalAs(UnmanagedType.I2)]
			[DispId(4)]
			get;
		}
		
		/// <summary>
		/// 32-bit count, read-only.
		/// </summary>
		[DispId(5)]
		int TraceValuesCount
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[return: MarshalAs(UnmanagedType.I4)]
			[DispId(5)]
			get;
		}
		
		/// <summary>
		/// BSTR in both directions.
		/// </summary>
		[DispId(6)]
		string TrendTitle
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[return: MarshalAs(UnmanagedType.BStr)]
			[DispId(6)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(6)]
			[param: In()]
			[param: MarshalAs(UnmanagedType.BStr)]
			set;
		}
		
		/// <summary>
		/// Point name as BSTR, result as VARIANT_BOOL.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.VariantBool)]
		[DispId(7)]
		bool AddTrace([MarshalAs(UnmanagedType.BStr)] [In()] string lpszPointName);
		
		/// <summary>
		/// Hidden, and like _xGetValue its time and status VARIANTs are [In] by value and cannot
		/// carry results back. GetTraceValue has the same index with out parameters.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.Struct)]
		[TypeLibFunc(TypeLibFuncFlags.FHidden)]
		[DispId(8)]
		object _xGetTraceValue([In()] [MarshalAs(UnmanagedType.I4)] int nValueIndex, [MarshalAs(UnmanagedType.Struct)] [In()] object vrTimeOfValue, [MarshalAs(UnmanagedType.Struct)] [In()] object vrStatus);
		
		/// <summary>
		/// The flag and the result both cross as VARIANT_BOOL; IsMaximized reads the state back.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.VariantBool)]
		[DispId(9)]
		bool Maximize([In()] [MarshalAs(UnmanagedType.VariantBool)] bool bDoMaximize);
		
		/// <summary>
		/// Takes a 16-bit trace number.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.VariantBool)]
		[DispId(10)]
		bool RemoveTrace([In()] [MarshalAs(UnmanagedType.I2)] short nTraceNumber);
		
		/// <summary>
		/// Both limits are VARIANTs. A boxed C# double is sent as VT_R8, an int as VT_I4 and a
		/// string as VT_BSTR; which types are accepted is up to the COM object.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.VariantBool)]
		[DispId(11)]
		bool SetTraceScale([MarshalAs(UnmanagedType.Struct)] [In()] object vrLowerLimit, [MarshalAs(UnmanagedType.Struct)] [In()] object vrUpperLimit);
		
		/// <summary>
		/// Same BSTR start and end shape as SetTimeRange, reached through a different DispId.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.VariantBool)]
		[DispId(12)]
		bool SetStartAndEndTime([MarshalAs(UnmanagedType.BStr)] [In()] string lpszStartTime, [MarshalAs(UnmanagedType.BStr)] [In()] string lpszEndTime);
		
		/// <summary>
		/// Cursor numbers, like trace numbers, are 16-bit I2.
		/// </summary>
		[DispId(13)]
		short CurrentCursor
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[return: MarshalAs(UnmanagedType.I2)]
			[DispId(13)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(13)]
			[param: In()]
			[param: MarshalAs(UnmanagedType.I2)]
			set;
		}
		
		/// <summary>
		/// BSTR in both directions; CursorUTCTime is the double-typed form.
		/// </summary>
		[DispId(14)]
		string CursorTime
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[return: MarshalAs(UnmanagedType.BStr)]
			[DispId(14)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(14)]
			[param: In()]
			[param: MarshalAs(UnmanagedType.BStr)]
			set;
		}
		
		[DispId(15)]
		short CursorCount
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[return: MarshalAs(UnmanagedType.I2)]
			[DispId(15)]
			get;
		}
		
		/// <summary>
		/// Returns void, so a failing call shows up only as an exception.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		[DispId(16)]
		void AddCursor();
		
		/// <summary>
		/// Takes a 16-bit cursor number and returns nothing.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		[DispId(17)]
		void RemoveCursor([In()] [MarshalAs(UnmanagedType.I2)] short nCursorNumber);
		
		[DispId(18)]
		bool MultipleScales
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[return: MarshalAs(UnmanagedType.VariantBool)]
			[DispId(18)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(18)]
			[param: In()]
			[param: MarshalAs(UnmanagedType.VariantBool)]
			set;
		}
		
		/// <summary>
		/// Returns an IDualMultiState interface pointer, or a null reference if the object returns
		/// none.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.Interface)]
		[DispId(65556)]
		IDualMultiState GetMultiState();
		
		/// <summary>
		/// Both the argument and the result are IDispatch references, so any COM object exposing
		/// IDispatch can be passed.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.IDispatch)]
		[DispId(65557)]
		object SetMultiState([In()] [MarshalAs(UnmanagedType.IDispatch)] object idisp);
		
		/// <summary>
		/// No arguments; success is returned as VARIANT_BOOL.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.VariantBool)]
		[DispId(65558)]
		bool MakeStatic();
		
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.VariantBool)]
		[DispId(65559)]
		bool DefineMSProperties();
		
		/// <summary>
		/// The value comes back as the return VARIANT, while date and status come back through out
		/// VARIANTs. For example, a VT_DATE date arrives as a boxed DateTime, and VT_EMPTY arrives
		/// as null.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.Struct)]
		[DispId(65560)]
		object GetValue([MarshalAs(UnmanagedType.Struct)] out object vrDate, [MarshalAs(UnmanagedType.Struct)] out object vrStatus);
		
		/// <summary>
		/// Returns an interface pointer typed TrendFormat.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.Interface)]
		[DispId(19)]
		TrendFormat GetFormat();
		
		/// <summary>
		/// Passes a TrendFormat interface pointer in and returns nothing, so failure can only be an
		/// exception.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		[DispId(20)]
		void SetFormat([In()] [MarshalAs(UnmanagedType.Interface)] TrendFormat newFormat);
		
		/// <summary>
		/// The value index is 32-bit. The value is returned, and its time and status come back
		/// through out VARIANTs, unlike the hidden _xGetTraceValue.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.Struct)]
		[DispId(21)]
		object GetTraceValue([In()] [MarshalAs(UnmanagedType.I4)] int nValueIndex, [MarshalAs(UnmanagedType.Struct)] out object vrTimeOfValue, [MarshalAs(UnmanagedType.Struct)] out object vrStatus);
		
		/// <summary>
		/// 16-bit I2 in both directions.
		/// </summary>
		[DispId(65561)]
		short Rotation
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[return: MarshalAs(UnmanagedType.I2)]
			[DispId(65561)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(65561)]
			[param: In()]
			[param: MarshalAs(UnmanagedType.I2)]
			set;
		}
		
		/// <summary>
		/// VARIANT_BOOL property.
		/// </summary>
		[DispId(-2147397626)]
		bool Visible
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[return: MarshalAs(UnmanagedType.VariantBool)]
			[DispId(-2147397626)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(-2147397626)]
			[param: In()]
			[param: MarshalAs(UnmanagedType.VariantBool)]
			set;
		}
		
		/// <summary>
		/// VARIANT_BOOL property.
		/// </summary>
		[DispId(-2147397627)]
		bool Enabled
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[return: MarshalAs(UnmanagedType.VariantBool)]
			[DispId(-2147397627)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(-2147397627)]
			[param: In()]
			[param: MarshalAs(UnmanagedType.VariantBool)]
			set;
		}
		
		[DispId(65562)]
		bool EnableScript
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[return: MarshalAs(UnmanagedType.VariantBool)]
			[DispId(65562)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(65562)]
			[param: In()]
			[param: MarshalAs(UnmanagedType.VariantBool)]
			set;
		}
		
		/// <summary>
		/// Tag name goes in as BSTR; an IDualMultiState pointer comes back.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.Interface)]
		[DispId(65563)]
		IDualMultiState CreateMultiState([In()] [MarshalAs(UnmanagedType.BStr)] string TagName);
		
		/// <summary>
		/// The enum has no MarshalAs, so it is passed as its underlying integer value.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.VariantBool)]
		[DispId(65564)]
		bool Flip([In()] pbFlipType FlipType);
		
		[DispId(22)]
		bool ScaleLogarithmic
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[return: MarshalAs(UnmanagedType.VariantBool)]
			[DispId(22)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(22)]
			[param: In()]
			[param: MarshalAs(UnmanagedType.VariantBool)]
			set;
		}
		
		/// <summary>
		/// Read-only; it is set through Maximize.
		/// </summary>
		[DispId(23)]
		bool IsMaximized
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[return: MarshalAs(UnmanagedType.VariantBool)]
			[DispId(23)]
			get;
		}
		
		/// <summary>
		/// Read-only IDualDataPoint pointer.
		/// </summary>
		[DispId(24)]
		IDualDataPoint DataPoint
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[return: MarshalAs(UnmanagedType.Interface)]
			[DispId(24)]
			get;
		}
		
		/// <summary>
		/// Takes an IDualDataPoint pointer and returns a 16-bit trace index.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.I2)]
		[DispId(25)]
		short GetTraceIndex([In()] [MarshalAs(UnmanagedType.Interface)] IDualDataPoint pDualDataPoint);
		
		[DispId(65565)]
		string TypeModifier
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[return: MarshalAs(UnmanagedType.BStr)]
			[DispId(65565)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(65565)]
			[param: In()]
			[param: MarshalAs(UnmanagedType.BStr)]
			set;
		}
		
		/// <summary>
		/// Read-only interface pointers, as are Layers and ConnectionPoints below.
		/// </summary>
		[DispId(65566)]
		IDualNamedValues NamedValues
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[return: MarshalAs(UnmanagedType.Interface)]
			[DispId(65566)]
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
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[return: MarshalAs(UnmanagedType.Interface)]
			[DispId(65568)]
			get;
		}
		
		/// <summary>
		/// Read-only VARIANT_BOOL, as is IsConnected.
		/// </summary>
		[DispId(65569)]
		bool IsAttachedToConnector
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[return: MarshalAs(UnmanagedType.VariantBool)]
			[DispId(65569)]
			get;
		}
		
		[DispId(65570)]
		bool IsConnected
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[return: MarshalAs(UnmanagedType.VariantBool)]
			[DispId(65570)]
			get;
		}
		
		/// <summary>
		/// Returns an IDualConnectors pointer from a method instead of a property.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.Interface)]
		[DispId(65571)]
		IDualConnectors GetConnectors();
		
		[DispId(65572)]
		IDualSymbolAttachments SymbolAttachments
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[return: MarshalAs(UnmanagedType.Interface)]
			[DispId(65572)]
			get;
		}
		
		/// <summary>
		/// Read-only flag next to AttachedToSymbol. A null interface pointer arrives as a null
		/// reference, so check before use.
		/// </summary>
		[DispId(65573)]
		bool IsAttachedToSymbol
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[return: MarshalAs(UnmanagedType.VariantBool)]
			[DispId(65573)]
			get;
		}
		
		[DispId(65574)]
		IDualSymbol AttachedToSymbol
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[return: MarshalAs(UnmanagedType.Interface)]
			[DispId(65574)]
			get;
		}
		
		/// <summary>
		/// Typed IDualSymbol, like AttachedToSymbol.
		/// </summary>
		[DispId(65575)]
		IDualSymbol AttachedToConnector
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[return: MarshalAs(UnmanagedType.Interface)]
			[DispId(65575)]
			get;
		}
		
		/// <summary>
		/// Marshaled as IUnknown into object. Casting it to a COM interface makes the runtime call
		/// QueryInterface, and the cast throws if the object lacks that interface.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.IUnknown)]
		[DispId(65576)]
		object GetPIValue();
		
		[DispId(26)]
		string ScaleFormat
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[return: MarshalAs(UnmanagedType.BStr)]
			[DispId(26)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(26)]
			[param: In()]
			[param: MarshalAs(UnmanagedType.BStr)]
			set;
		}
		
		/// <summary>
		/// The enum carries no MarshalAs and crosses as its underlying integer.
		/// </summary>
		[DispId(27)]
		pbPlotTimeStyle PlotTimeStyle
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(27)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(27)]
			[param: In()]
			set;
		}
		
		/// <summary>
		/// Read-only BSTR, as is ConfigEndTime.
		/// </summary>
		[DispId(28)]
		string ConfigStartTime
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[return: MarshalAs(UnmanagedType.BStr)]
			[DispId(28)]
			get;
		}
		
		[DispId(29)]
		string ConfigEndTime
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[return: MarshalAs(UnmanagedType.BStr)]
			[DispId(29)]
			get;
		}
		
		/// <summary>
		/// Tag number as I4 and new name as BSTR; SetTagNameWithTagInfoType adds a tag info type.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.VariantBool)]
		[DispId(30)]
		bool SetTagName([In()] [MarshalAs(UnmanagedType.I4)] int lTagNumber, [MarshalAs(UnmanagedType.BStr)] [In()] string NewTagName);
		
		/// <summary>
		/// Same IUnknown handling as GetPIValue, selected by a 32-bit value index.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.IUnknown)]
		[DispId(31)]
		object GetTracePIValue([In()] [MarshalAs(UnmanagedType.I4)] int lValueIndex);
		
		/// <summary>
		/// 32-bit I4 position, so it covers values beyond the range of the hidden 16-bit _xTop.
		/// </summary>
		[DispId(-2147397632)]
		int Top
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[return: MarshalAs(UnmanagedType.I4)]
			[DispId(-2147397632)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(-2147397632)]
			[param: In()]
			[param: MarshalAs(UnmanagedType.I4)]
			set;
		}
		
		/// <summary>
		/// 32-bit form of _xLeft.
		/// </summary>
		[DispId(-2147397631)]
		int Left
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[return: MarshalAs(UnmanagedType.I4)]
			[DispId(-2147397631)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(-2147397631)]
			[param: In()]
			[param: MarshalAs(UnmanagedType.I4)]
			set;
		}
		
		/// <summary>
		/// 32-bit form of _xHeight.
		/// </summary>
		[DispId(-2147397630)]
		int Height
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[return: MarshalAs(UnmanagedType.I4)]
			[DispId(-2147397630)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(-2147397630)]
			[param: In()]
			[param: MarshalAs(UnmanagedType.I4)]
			set;
		}
		
		/// <summary>
		/// 32-bit form of _xWidth.
		/// </summary>
		[DispId(-2147397629)]
		int Width
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[return: MarshalAs(UnmanagedType.I4)]
			[DispId(-2147397629)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(-2147397629)]
			[param: In()]
			[param: MarshalAs(UnmanagedType.I4)]
			set;
		}
		
		/// <summary>
		/// VARIANT_BOOL property.
		/// </summary>
		[DispId(32)]
		bool LinearRegression
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[return: MarshalAs(UnmanagedType.VariantBool)]
			[DispId(32)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(32)]
			[param: In()]
			[param: MarshalAs(UnmanagedType.VariantBool)]
			set;
		}
		
		/// <summary>
		/// Enum property passed as its underlying integer, with no MarshalAs.
		/// </summary>
		[DispId(33)]
		pbTrendORIENTATION Orientation
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(33)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(33)]
			[param: In()]
			set;
		}
		
		[DispId(34)]
		bool ShowTrace
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[return: MarshalAs(UnmanagedType.VariantBool)]
			[DispId(34)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(34)]
			[param: In()]
			[param: MarshalAs(UnmanagedType.VariantBool)]
			set;
		}
		
		/// <summary>
		/// The enum argument follows the BSTR tag name and crosses as its underlying integer.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.VariantBool)]
		[DispId(35)]
		bool AddTraceWithTagInfoType([MarshalAs(UnmanagedType.BStr)] [In()] string lpszTagName, [In()] pbTagInfoType lType);
		
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.VariantBool)]
		[DispId(36)]
		bool SetTagNameWithTagInfoType([In()] [MarshalAs(UnmanagedType.I4)] int lTagNumber, [MarshalAs(UnmanagedType.BStr)] [In()] string NewTagName, [In()] pbTagInfoType lType);
		
		/// <summary>
		/// Same shape as GetTraceValue, except the time comes back as an out double instead of a
		/// VARIANT. Status is still an out VARIANT.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.Struct)]
		[DispId(37)]
		object GetUTCTraceValue([In()] [MarshalAs(UnmanagedType.I4)] int nValueIndex, out double dTimeOfValue, [MarshalAs(UnmanagedType.Struct)] out object vrStatus);
		
		/// <summary>
		/// R8 double in both directions; CursorTime is the string form.
		/// </summary>
		[DispId(38)]
		double CursorUTCTime
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[return: MarshalAs(UnmanagedType.R8)]
			[DispId(38)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(38)]
			[param: In()]
			[param: MarshalAs(UnmanagedType.R8)]
			set;
		}
		
		[DispId(39)]
		string CanonicalNumberFormat
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[return: MarshalAs(UnmanagedType.BStr)]
			[DispId(39)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(39)]
			[param: In()]
			[param: MarshalAs(UnmanagedType.BStr)]
			set;
		}
		
		/// <summary>
		/// Read-only enum, marshaled as its underlying integer.
		/// </summary>
		[DispId(40)]
		pbTagInfoType TagInfoType
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(40)]
			get;
		}
		
		/// <summary>
		/// Tag number as I4; the result is a BSTR.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.BStr)]
		[DispId(41)]
		string GetResolvedTagName([In()] [MarshalAs(UnmanagedType.I4)] int lTagNumber);
		
		/// <summary>
		/// Read-only enum, like TagInfoType.
		/// </summary>
		[DispId(42)]
		pbTagInfoType ResolvedTagInfoType
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[DispId(42)]
			get;
		}
		
		/// <summary>
		/// Read-only R8 doubles, as is UTCEndTime; SetUTCTimeRange writes the pair as doubles.
		/// </summary>
		[DispId(65577)]
		double UTCStartTime
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[return: MarshalAs(UnmanagedType.R8)]
			[DispId(65577)]
			get;
		}
		
		[DispId(65578)]
		double UTCEndTime
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[return: MarshalAs(UnmanagedType.R8)]
			[DispId(65578)]
			get;
		}
		
		/// <summary>
		/// Both times are R8 doubles; the result is VARIANT_BOOL.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.VariantBool)]
		[DispId(65579)]
		bool SetUTCTimeRange([In()] [MarshalAs(UnmanagedType.R8)] double dStartTime, [In()] [MarshalAs(UnmanagedType.R8)] double dEndTime);
		
		/// <summary>
		/// Read-only VARIANT_BOOL.
		/// </summary>
		[DispId(43)]
		bool Zoomed
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[return: MarshalAs(UnmanagedType.VariantBool)]
			[DispId(43)]
			get;
		}
		
		/// <summary>
		/// Typed double, so it needs no VARIANT type check, unlike ScaleMax.
		/// </summary>
		[DispId(44)]
		double CurrentScaleMax
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[return: MarshalAs(UnmanagedType.R8)]
			[DispId(44)]
			get;
		}
		
		/// <summary>
		/// Typed double counterpart of ScaleMin.
		/// </summary>
		[DispId(45)]
		double CurrentScaleMin
		{
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			[return: MarshalAs(UnmanagedType.R8)]
			[DispId(45)]
			get;
		}
	}
}
