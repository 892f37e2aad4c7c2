/*
 * Gives .NET code a typed way to call a native connector object, either through its vtable or
 * late-bound through IDispatch by dispatch id. No logic runs in managed code: every member is an
 * InternalCall, so the runtime forwards each call to the COM object and turns a failing HRESULT
 * into a COMException. Members with ids 65537 and up, plus a few with negative ids, cover
 * appearance, naming, time range, values, multi-state and attachments. Ids 1 to 9 cover the two
 * connection ends, flow direction and path calculation.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace PBSymLib
{
	/// <summary>
	/// The Guid must match the native interface id, because casting a COM object to this interface
	/// queries for it; a mismatch makes the cast throw InvalidCastException.
	/// </summary>
	[Guid("BFF0D183-0E44-4FE1-B4EF-00CB637A902B")]
	[ComImport]
	[TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
	public interface IDualConnector_v3_015 : IDualSymbol_v3_015
	{
		/// <summary>
		/// Colors cross as plain ints in both directions, and [In] on the setter means the value
		/// only travels to the COM object.
		/// </summary>
		[DispId(65537)]
		int BackgroundColor { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(65537)] get; [MethodImpl(MethodImplOptions.InternalCall)] [DispId(65537)] [param: In] set; }

		[DispId(65538)]
		int FillColor { [DispId(65538)] [MethodImpl(MethodImplOptions.InternalCall)] get; [DispId(65538)] [MethodImpl(MethodImplOptions.InternalCall)] [param: In] set; }

		[DispId(65539)]
		int LineColor { [DispId(65539)] [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] [DispId(65539)] [param: In] set; }

		/// <summary>
		/// LineStyle is read-only here and hands back a wrapper over the native interface pointer.
		/// </summary>
		[DispId(65540)]
		IDualLineStyle LineStyle { [DispId(65540)] [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get; }

		[DispId(65541)]
		IDualApplication Application { [DispId(65541)] [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get; }

		/// <summary>
		/// Container and Parent come back as bare IDispatch typed as object, so callers must cast
		/// or bind late to reach their members.
		/// </summary>
		[DispId(65542)]
		object Container { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(65542)] [return: MarshalAs(UnmanagedType.IDispatch)] get; }

		/// <summary>
		/// On this interface StartTime and EndTime are read-only, and SetTimeRange is the only
		/// member that changes them, which it does as one pair.
		/// </summary>
		[DispId(65543)]
		string EndTime { [DispId(65543)] [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; }

		[DispId(65544)]
		IDualFont Font { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(65544)] [return: MarshalAs(UnmanagedType.Interface)] get; }

		/// <summary>
		/// Name can be changed through this setter, which returns nothing, or through SetName,
		/// which reports a bool result.
		/// </summary>
		[DispId(65545)]
		string Name { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(65545)] [return: MarshalAs(UnmanagedType.BStr)] get; [MethodImpl(MethodImplOptions.InternalCall)] [DispId(65545)] [param: In] [param: MarshalAs(UnmanagedType.BStr)] set; }

		[DispId(65546)]
		object Parent { [DispId(65546)] [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.IDispatch)] get; }

		[DispId(65547)]
		int PtCount { [DispId(65547)] [MethodImpl(MethodImplOptions.InternalCall)] get; }

		[DispId(65548)]
		string StartTime { [DispId(65548)] [return: MarshalAs(UnmanagedType.BStr)] [MethodImpl(MethodImplOptions.InternalCall)] get; }

		[DispId(65549)]
		int Type { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(65549)] get; }

		[DispId(65550)]
		bool IsMultiState { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(65550)] get; }

		/// <summary>
		/// The capability id is a bare int, and no capability values are defined in this interface.
		/// </summary>
		[DispId(65551)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		bool GetCapability([In] int lCapabilityID);

		[DispId(65552)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.BStr)]
		string GetTagName([In] int lTagNumber);

		/// <summary>
		/// Hidden from type-library browsers, this form takes date and status as input VARIANTs.
		/// GetValue, below, is the visible form that hands them back as out parameters.
		/// </summary>
		[TypeLibFunc(TypeLibFuncFlags.FHidden)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Struct)]
		[DispId(65553)]
		object _xGetValue([In] [MarshalAs(UnmanagedType.Struct)] object vrDate, [In] [MarshalAs(UnmanagedType.Struct)] object vrStatus);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(65554)]
		bool SetName([In] [MarshalAs(UnmanagedType.BStr)] string lpszName);

		[DispId(65555)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		bool SetTimeRange([In] [MarshalAs(UnmanagedType.BStr)] string lpszStartTime, [In] [MarshalAs(UnmanagedType.BStr)] string lpszEndTime);

		/// <summary>
		/// Position and size are 16-bit shorts, so only values from -32768 to 32767 can be passed.
		/// All four are hidden from type-library browsers.
		/// </summary>
		[DispId(-2147397625)]
		short _xTop { [DispId(-2147397625)] [MethodImpl(MethodImplOptions.InternalCall)] [TypeLibFunc(TypeLibFuncFlags.FHidden)] get; [TypeLibFunc(TypeLibFuncFlags.FHidden)] [MethodImpl(MethodImplOptions.InternalCall)] [DispId(-2147397625)] [param: In] set; }

		[DispId(-2147397624)]
		short _xLeft { [DispId(-2147397624)] [MethodImpl(MethodImplOptions.InternalCall)] [TypeLibFunc(TypeLibFuncFlags.FHidden)] get; [MethodImpl(MethodImplOptions.InternalCall)] [TypeLibFunc(TypeLibFuncFlags.FHidden)] [DispId(-2147397624)] [param: In] set; }

		[DispId(-2147397623)]
		short _xHeight { [TypeLibFunc(TypeLibFuncFlags.FHidden)] [DispId(-2147397623)] [MethodImpl(MethodImplOptions.InternalCall)] get; [TypeLibFunc(TypeLibFuncFlags.FHidden)] [MethodImpl(MethodImplOptions.InternalCall)] [DispId(-2147397623)] [param: In] set; }

		[DispId(-2147397616)]
		short _xWidth { [DispId(-2147397616)] [TypeLibFunc(TypeLibFuncFlags.FHidden)] [MethodImpl(MethodImplOptions.InternalCall)] get; [TypeLibFunc(TypeLibFuncFlags.FHidden)] [MethodImpl(MethodImplOptions.InternalCall)] [DispId(-2147397616)] [param: In] set; }

		[DispId(-2147397628)]
		bool Selected { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(-2147397628)] get; [DispId(-2147397628)] [param: In] [MethodImpl(MethodImplOptions.InternalCall)] set; }

		/// <summary>
		/// GetMultiState returns a typed interface, but SetMultiState takes and returns untyped
		/// IDispatch, so callers pass any dispatchable object and must cast the result themselves.
		/// </summary>
		[DispId(65556)]
		[return: MarshalAs(UnmanagedType.Interface)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		IDualMultiState GetMultiState();

		[DispId(65557)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.IDispatch)]
		object SetMultiState([In] [MarshalAs(UnmanagedType.IDispatch)] object idisp);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(65558)]
		bool MakeStatic();

		[DispId(65559)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		bool DefineMSProperties();

		/// <summary>
		/// Both out parameters and the return value are VARIANTs, so each arrives as a boxed
		/// managed value, or null for an empty VARIANT, and must be type-checked before use.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Struct)]
		[DispId(65560)]
		object GetValue([MarshalAs(UnmanagedType.Struct)] out object vrDate, [MarshalAs(UnmanagedType.Struct)] out object vrStatus);

		/// <summary>
		/// Rotation is a short, like the position and size members.
		/// </summary>
		[DispId(65561)]
		short Rotation { [DispId(65561)] [MethodImpl(MethodImplOptions.InternalCall)] get; [DispId(65561)] [MethodImpl(MethodImplOptions.InternalCall)] [param: In] set; }

		[DispId(-2147397626)]
		bool Visible { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(-2147397626)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In] [DispId(-2147397626)] set; }

		[DispId(-2147397627)]
		bool Enabled { [DispId(-2147397627)] [MethodImpl(MethodImplOptions.InternalCall)] get; [param: In] [DispId(-2147397627)] [MethodImpl(MethodImplOptions.InternalCall)] set; }

		[DispId(65562)]
		bool EnableScript { [DispId(65562)] [MethodImpl(MethodImplOptions.InternalCall)] get; [param: In] [MethodImpl(MethodImplOptions.InternalCall)] [DispId(65562)] set; }

		/// <summary>
		/// CreateMultiState takes a tag name as a BSTR and returns the typed multi-state interface,
		/// unlike the untyped SetMultiState.
		/// </summary>
		[DispId(65563)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		IDualMultiState CreateMultiState([In] [MarshalAs(UnmanagedType.BStr)] string TagName);

		/// <summary>
		/// The enum crosses as its underlying integer, so any value the native side does not
		/// recognise is passed through unchecked.
		/// </summary>
		[DispId(65564)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		bool Flip([In] pbFlipType FlipType);

		[DispId(65565)]
		string TypeModifier { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] [DispId(65565)] get; [param: MarshalAs(UnmanagedType.BStr)] [param: In] [MethodImpl(MethodImplOptions.InternalCall)] [DispId(65565)] set; }

		[DispId(65566)]
		IDualNamedValues NamedValues { [DispId(65566)] [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get; }

		[DispId(65567)]
		IDualLayers Layers { [return: MarshalAs(UnmanagedType.Interface)] [DispId(65567)] [MethodImpl(MethodImplOptions.InternalCall)] get; }

		[DispId(65568)]
		IDualConnectionPoints ConnectionPoints { [return: MarshalAs(UnmanagedType.Interface)] [MethodImpl(MethodImplOptions.InternalCall)] [DispId(65568)] get; }

		[DispId(65569)]
		bool IsAttachedToConnector { [DispId(65569)] [MethodImpl(MethodImplOptions.InternalCall)] get; }

		[DispId(65570)]
		bool IsConnected { [DispId(65570)] [MethodImpl(MethodImplOptions.InternalCall)] get; }

		[DispId(65571)]
		[return: MarshalAs(UnmanagedType.Interface)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		IDualConnectors GetConnectors();

		[DispId(65572)]
		IDualSymbolAttachments SymbolAttachments { [DispId(65572)] [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get; }

		[DispId(65573)]
		bool IsAttachedToSymbol { [DispId(65573)] [MethodImpl(MethodImplOptions.InternalCall)] get; }

		[DispId(65574)]
		IDualSymbol AttachedToSymbol { [DispId(65574)] [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get; }

		[DispId(65575)]
		IDualSymbol AttachedToConnector { [DispId(65575)] [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get; }

		/// <summary>
		/// GetPIValue is typed only as IUnknown, so the caller must cast to the interface it
		/// expects, which performs a QueryInterface that can fail.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.IUnknown)]
		[DispId(65576)]
		object GetPIValue();

		/// <summary>
		/// FromConnection and ToConnection are read and written as connection-point interfaces.
		/// FromConnectionName and ToConnectionName, below, read and write the ends as strings.
		/// </summary>
		[DispId(1)]
		IDualConnectionPoint FromConnection { [return: MarshalAs(UnmanagedType.Interface)] [MethodImpl(MethodImplOptions.InternalCall)] [DispId(1)] get; [DispId(1)] [MethodImpl(MethodImplOptions.InternalCall)] [param: In] [param: MarshalAs(UnmanagedType.Interface)] set; }

		[DispId(2)]
		IDualConnectionPoint ToConnection { [return: MarshalAs(UnmanagedType.Interface)] [MethodImpl(MethodImplOptions.InternalCall)] [DispId(2)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In] [param: MarshalAs(UnmanagedType.Interface)] [DispId(2)] set; }

		/// <summary>
		/// FlowDirection is a read-write enum that crosses as its underlying integer.
		/// </summary>
		[DispId(3)]
		pbFlowDirection FlowDirection { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(3)] get; [param: In] [DispId(3)] [MethodImpl(MethodImplOptions.InternalCall)] set; }

		[DispId(4)]
		bool UserCalculate { [DispId(4)] [MethodImpl(MethodImplOptions.InternalCall)] get; [param: In] [DispId(4)] [MethodImpl(MethodImplOptions.InternalCall)] set; }

		[DispId(5)]
		Endpoints Endpoints { [return: MarshalAs(UnmanagedType.Interface)] [DispId(5)] [MethodImpl(MethodImplOptions.InternalCall)] get; }

		[DispId(6)]
		IDualAttachments Attachments { [DispId(6)] [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get; }

		/// <summary>
		/// CalcPath returns nothing, so a native failure is seen only as the COMException raised
		/// from its HRESULT.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(7)]
		void CalcPath();

		[DispId(8)]
		string FromConnectionName { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(8)] [return: MarshalAs(UnmanagedType.BStr)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In] [DispId(8)] [param: MarshalAs(UnmanagedType.BStr)] set; }

		[DispId(9)]
		string ToConnectionName { [return: MarshalAs(UnmanagedType.BStr)] [MethodImpl(MethodImplOptions.InternalCall)] [DispId(9)] get; [DispId(9)] [MethodImpl(MethodImplOptions.InternalCall)] [param: In] [param: MarshalAs(UnmanagedType.BStr)] set; }
	}
}
