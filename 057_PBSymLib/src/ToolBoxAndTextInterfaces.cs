/*
 * Declares two dual COM interfaces that let managed code drive toolbox and text objects from the
 * PBSymLib type library, either through vtable calls or through IDispatch using each member's
 * DispId. Each member is only a signature: the COM object behind the runtime-callable wrapper does
 * the work. The MarshalAs attributes decide how strings, variants and interface pointers cross the
 * boundary. Both interfaces declare GetCapability, GetTagName, GetValue, CreateMultiState, Flip,
 * GetConnectors and GetPIValue under the same DispIds, so late-bound callers reach them by the
 * same ids on either object.
 */
using System;
using System.Runtime.InteropServices;

[assembly: System.Runtime.InteropServices.ImportedFromTypeLib("PBSymLib")]

namespace PBSymLib
{
	/// <summary>
	/// FDual means this GUID names an interface callable both early-bound and through IDispatch.
	/// The runtime builds the vtable of a ComImport interface from declaration order, so moving,
	/// adding or removing a member shifts every later slot and breaks early-bound calls, even
	/// though DispIds keep late binding working.
	/// </summary>
	[ComImport]
	[TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
	[Guid("164E626C-F118-466E-B799-3D707E7B23C1")]
	public interface IDualToolBox : PBSymLib.IDualToolBox_v3_015
	{
		/// <summary>
		/// The bool return has no MarshalAs, so COM interop marshals it by default as VARIANT_BOOL.
		/// </summary>
		[DispId(65551)]
		bool GetCapability([In] int lCapabilityID);

		[DispId(65552)]
		[return: MarshalAs(UnmanagedType.BStr)]
		string GetTagName([In] int lTagNumber);

		/// <summary>
		/// This hidden form of GetValue passes vrDate and vrStatus in only, so anything the object
		/// reports for them is never copied back to the caller. GetValue is the form that returns
		/// them.
		/// </summary>
		[DispId(65553)]
		[TypeLibFunc(TypeLibFuncFlags.FHidden)]
		[return: MarshalAs(UnmanagedType.Struct)]
		object _xGetValue([In] [MarshalAs(UnmanagedType.Struct)] object vrDate, [In] [MarshalAs(UnmanagedType.Struct)] object vrStatus);

		[DispId(65554)]
		bool SetName([In] [MarshalAs(UnmanagedType.BStr)] string lpszName);

		[DispId(65555)]
		bool SetTimeRange([In] [MarshalAs(UnmanagedType.BStr)] string lpszStartTime, [In] [MarshalAs(UnmanagedType.BStr)] string lpszEndTime);

		[DispId(65556)]
		[return: MarshalAs(UnmanagedType.Interface)]
		IDualMultiState GetMultiState();

		/// <summary>
		/// Takes and returns raw IDispatch pointers rather than a typed interface, so the caller
		/// gets a plain object and must cast it to whatever interface it needs.
		/// </summary>
		[DispId(65557)]
		[return: MarshalAs(UnmanagedType.IDispatch)]
		object SetMultiState([In] [MarshalAs(UnmanagedType.IDispatch)] object idisp);

		[DispId(65558)]
		bool MakeStatic();

		[DispId(65559)]
		bool DefineMSProperties();

		/// <summary>
		/// Returns the value as a VARIANT and fills both out parameters with VARIANTs. The caller
		/// receives boxed values whose types the object decides, so test them before casting.
		/// </summary>
		[DispId(65560)]
		[return: MarshalAs(UnmanagedType.Struct)]
		object GetValue([MarshalAs(UnmanagedType.Struct)] out object vrDate, [MarshalAs(UnmanagedType.Struct)] out object vrStatus);

		[DispId(65563)]
		[return: MarshalAs(UnmanagedType.Interface)]
		IDualMultiState CreateMultiState([In] [MarshalAs(UnmanagedType.BStr)] string TagName);

		[DispId(65564)]
		bool Flip([In] pbFlipType FlipType);

		[DispId(65571)]
		[return: MarshalAs(UnmanagedType.Interface)]
		IDualConnectors GetConnectors();

		/// <summary>
		/// Returns a bare IUnknown pointer as object, which must be cast to a concrete COM
		/// interface before use.
		/// </summary>
		[DispId(65576)]
		[return: MarshalAs(UnmanagedType.IUnknown)]
		object GetPIValue();
	}

	/// <summary>
	/// The text object's interface: besides the shared methods it exposes appearance, position,
	/// text, state and attachment properties. Each property maps to a propget and, where a setter
	/// is declared, a propput under the same DispId.
	/// </summary>
	[ComImport]
	[TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
	[Guid("50DDB425-B10A-4094-A190-CFA66FEDD2B0")]
	public interface IDualText_v3_015 : PBSymLib.IDualText_v2_3
	{
		/// <summary>
		/// The colors are plain ints with no marshaling attribute, so how a color is encoded in the
		/// value is up to the COM object.
		/// </summary>
		[DispId(65537)]
		int BackgroundColor
		{
			get;
			[param: In]
			set;
		}

		[DispId(65538)]
		int FillColor
		{
			get;
			[param: In]
			set;
		}

		[DispId(65539)]
		int LineColor
		{
			get;
			[param: In]
			set;
		}

		/// <summary>
		/// Read-only because no setter is declared, so assigning the property does not compile. Any
		/// change has to go through the returned object.
		/// </summary>
		[DispId(65540)]
		IDualLineStyle LineStyle
		{
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}

		[DispId(65541)]
		IDualApplication Application
		{
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}

		[DispId(65542)]
		object Container
		{
			[return: MarshalAs(UnmanagedType.IDispatch)]
			get;
		}

		[DispId(65543)]
		string EndTime
		{
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
		}

		[DispId(65544)]
		IDualFont Font
		{
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}

		[DispId(65545)]
		string Name
		{
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
			[param: In]
			[param: MarshalAs(UnmanagedType.BStr)]
			set;
		}

		[DispId(65546)]
		object Parent
		{
			[return: MarshalAs(UnmanagedType.IDispatch)]
			get;
		}

		[DispId(65547)]
		int PtCount
		{
			get;
		}

		[DispId(65548)]
		string StartTime
		{
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
		}

		[DispId(65549)]
		int Type
		{
			get;
		}

		[DispId(65550)]
		bool IsMultiState
		{
			get;
		}

		[DispId(65551)]
		bool GetCapability([In] int lCapabilityID);

		[DispId(65552)]
		[return: MarshalAs(UnmanagedType.BStr)]
		string GetTagName([In] int lTagNumber);

		[DispId(65553)]
		[TypeLibFunc(TypeLibFuncFlags.FHidden)]
		[return: MarshalAs(UnmanagedType.Struct)]
		object _xGetValue([In] [MarshalAs(UnmanagedType.Struct)] object vrDate, [In] [MarshalAs(UnmanagedType.Struct)] object vrStatus);

		[DispId(65554)]
		bool SetName([In] [MarshalAs(UnmanagedType.BStr)] string lpszName);

		[DispId(65555)]
		bool SetTimeRange([In] [MarshalAs(UnmanagedType.BStr)] string lpszStartTime, [In] [MarshalAs(UnmanagedType.BStr)] string lpszEndTime);

		/// <summary>
		/// The hidden _x position and size properties are shorts under negative DispIds, unlike
		/// most members here. Late-bound callers must use these exact ids.
		/// </summary>
		[DispId(-2147397625)]
		short _xTop
		{
			[TypeLibFunc(TypeLibFuncFlags.FHidden)]
			get;
			[TypeLibFunc(TypeLibFuncFlags.FHidden)]
			[param: In]
			set;
		}

		[DispId(-2147397624)]
		short _xLeft
		{
			[TypeLibFunc(TypeLibFuncFlags.FHidden)]
			get;
			[TypeLibFunc(TypeLibFuncFlags.FHidden)]
			[param: In]
			set;
		}

		[DispId(-2147397623)]
		short _xHeight
		{
			[TypeLibFunc(TypeLibFuncFlags.FHidden)]
			get;
			[TypeLibFunc(TypeLibFuncFlags.FHidden)]
			[param: In]
			set;
		}

		[DispId(-2147397616)]
		short _xWidth
		{
			[TypeLibFunc(TypeLibFuncFlags.FHidden)]
			get;
			[TypeLibFunc(TypeLibFuncFlags.FHidden)]
			[param: In]
			set;
		}

		[DispId(-2147397628)]
		bool Selected
		{
			get;
			[param: In]
			set;
		}

		/// <summary>
		/// A null string passed to the setter is marshaled as a null BSTR.
		/// </summary>
		[DispId(1)]
		string Contents
		{
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
			[param: In]
			[param: MarshalAs(UnmanagedType.BStr)]
			set;
		}

		[DispId(65556)]
		[return: MarshalAs(UnmanagedType.Interface)]
		IDualMultiState GetMultiState();

		[DispId(65557)]
		[return: MarshalAs(UnmanagedType.IDispatch)]
		object SetMultiState([In] [MarshalAs(UnmanagedType.IDispatch)] object idisp);

		[DispId(65558)]
		bool MakeStatic();

		[DispId(65559)]
		bool DefineMSProperties();

		[DispId(65560)]
		[return: MarshalAs(UnmanagedType.Struct)]
		object GetValue([MarshalAs(UnmanagedType.Struct)] out object vrDate, [MarshalAs(UnmanagedType.Struct)] out object vrStatus);

		[DispId(65561)]
		short Rotation
		{
			get;
			[param: In]
			set;
		}

		[DispId(-2147397626)]
		bool Visible
		{
			get;
			[param: In]
			set;
		}

		[DispId(-2147397627)]
		bool Enabled
		{
			get;
			[param: In]
			set;
		}

		[DispId(65562)]
		bool EnableScript
		{
			get;
			[param: In]
			set;
		}

		[DispId(65563)]
		[return: MarshalAs(UnmanagedType.Interface)]
		IDualMultiState CreateMultiState([In] [MarshalAs(UnmanagedType.BStr)] string TagName);

		/// <summary>
		/// The pbFlipType value is marshaled as its underlying integer.
		/// </summary>
		[DispId(65564)]
		bool Flip([In] pbFlipType FlipType);

		[DispId(65565)]
		string TypeModifier
		{
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
			[param: In]
			[param: MarshalAs(UnmanagedType.BStr)]
			set;
		}

		[DispId(65566)]
		IDualNamedValues NamedValues
		{
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}

		[DispId(65567)]
		IDualLayers Layers
		{
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}

		[DispId(65568)]
		IDualConnectionPoints ConnectionPoints
		{
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}

		[DispId(65569)]
		bool IsAttachedToConnector
		{
			get;
		}

		[DispId(65570)]
		bool IsConnected
		{
			get;
		}

		[DispId(65571)]
		[return: MarshalAs(UnmanagedType.Interface)]
		IDualConnectors GetConnectors();

		[DispId(65572)]
		IDualSymbolAttachments SymbolAttachments
		{
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}

		[DispId(65573)]
		bool IsAttachedToSymbol
		{
			get;
		}

		/// <summary>
		/// AttachedToSymbol and AttachedToConnector both return IDualSymbol. Check
		/// IsAttachedToSymbol or IsAttachedToConnector first, because this declaration does not
		/// define the result when nothing is attached.
		/// </summary>
		[DispId(65574)]
		IDualSymbol AttachedToSymbol
		{
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}

		[DispId(65575)]
		IDualSymbol AttachedToConnector
		{
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}

		[DispId(65576)]
		[return: MarshalAs(UnmanagedType.IUnknown)]
		object GetPIValue();
	}

}
