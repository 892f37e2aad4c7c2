/*
 * Declares a managed view of an existing dual COM interface for a button symbol, so .NET code can
 * call the native object either through its vtable or through IDispatch by DispId. It covers
 * colors, line style, name, time range, tag names, values, position and size, visibility,
 * multi-state settings, the button definition, connections and symbol attachments. Strings cross
 * as BSTRs, object parameters marked Struct as VARIANTs, and interface-typed results as COM
 * interface pointers. There is no managed logic: each member forwards to the native
 * implementation.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace PBSymLib {
	/// <summary>
	/// Because the interface is ComImport and dual, the runtime builds its vtable from the members
	/// declared here in source order, after the IDispatch slots. Inserting, removing or reordering
	/// members shifts every later slot and sends calls to the wrong native method. Members of
	/// IDualButton_v2_3 are not redeclared, so they take no slots here.
	/// </summary>
	[ComImport]
	[Guid("DEBAB721-F54F-47E1-923A-B08BF7444FA8")]
	[TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FHidden)]
	public interface IDualButton_v3_015: IDualButton_v2_3 {
		/// <summary>
		/// The three color properties pass raw int values with no conversion on the managed side.
		/// </summary>
		[DispId(65537)]
		int BackgroundColor {
			get;
			[param: In] set;
		}

		[DispId(65538)]
		int FillColor {
			get;
			[param: In] set;
		}

		[DispId(65539)]
		int LineColor {
			get;
			[param: In] set;
		}

		[DispId(65540)]
		IDualLineStyle LineStyle {
			[return: MarshalAs(UnmanagedType.Interface)] get;
		}

		[DispId(65541)]
		IDualApplication Application {
			[return: MarshalAs(UnmanagedType.Interface)] get;
		}

		/// <summary>
		/// Container and Parent come back as bare IDispatch, so callers must late-bind or cast to a
		/// known interface.
		/// </summary>
		[DispId(65542)]
		object Container {
			[return: MarshalAs(UnmanagedType.IDispatch)] get;
		}

		/// <summary>
		/// EndTime and StartTime have no setters here. SetTimeRange sets both ends in one call.
		/// </summary>
		[DispId(65543)]
		string EndTime {
			[return: MarshalAs(UnmanagedType.BStr)] get;
		}

		[DispId(65544)]
		IDualFont Font {
			[return: MarshalAs(UnmanagedType.Interface)] get;
		}

		/// <summary>
		/// Name can be written either through this setter or through SetName, which also returns a
		/// bool.
		/// </summary>
		[DispId(65545)]
		string Name {
			[return: MarshalAs(UnmanagedType.BStr)] get;
			[param: In] [param: MarshalAs(UnmanagedType.BStr)] set;
		}

		[DispId(65546)]
		object Parent {
			[return: MarshalAs(UnmanagedType.IDispatch)] get;
		}

		[DispId(65547)]
		int PtCount {
			get;
		}

		[DispId(65548)]
		string StartTime {
			[return: MarshalAs(UnmanagedType.BStr)] get;
		}

		[DispId(65549)]
		int Type {
			get;
		}

		[DispId(65550)]
		bool IsMultiState {
			get;
		}

		[DispId(65551)]
		bool GetCapability([In] int lCapabilityID);

		[DispId(65552)]
		[return: MarshalAs(UnmanagedType.BStr)]
		string GetTagName([In] int lTagNumber);

		/// <summary>
		/// Hidden from type browsers. It takes date and status as input VARIANTs, unlike GetValue,
		/// which hands them back as out parameters.
		/// </summary>
		[DispId(65553)]
		[TypeLibFunc(TypeLibFuncFlags.FHidden)]
		[return: MarshalAs(UnmanagedType.Struct)]
		object _xGetValue([MarshalAs(UnmanagedType.Struct), In] object vrDate, [MarshalAs(UnmanagedType.Struct), In] object vrStatus);

		[DispId(65554)]
		bool SetName([In] [MarshalAs(UnmanagedType.BStr)] string lpszName);

		[DispId(65555)]
		bool SetTimeRange([In] [MarshalAs(UnmanagedType.BStr)] string lpszStartTime, [In] [MarshalAs(UnmanagedType.BStr)] string lpszEndTime);

		/// <summary>
		/// Position and size are 16-bit values. Both accessors carry FHidden, so they do not show
		/// in type browsers.
		/// </summary>
		[DispId(-2147397625)]
		short _xTop {
			[TypeLibFunc(TypeLibFuncFlags.FHidden)]	get;
			[TypeLibFunc(TypeLibFuncFlags.FHidden)]	[param: In] set;
		}

		[DispId(-2147397624)]
		short _xLeft {
			[TypeLibFunc(TypeLibFuncFlags.FHidden)]	get;
			[TypeLibFunc(TypeLibFuncFlags.FHidden)]	[param: In] set;
		}

		[DispId(-2147397623)]
		short _xHeight {
			[TypeLibFunc(TypeLibFuncFlags.FHidden)]	get;
			[TypeLibFunc(TypeLibFuncFlags.FHidden)]	[param: In] set;
		}

		[DispId(-2147397616)]
		short _xWidth {
			[TypeLibFunc(TypeLibFuncFlags.FHidden)]	get;
			[TypeLibFunc(TypeLibFuncFlags.FHidden)]	[param: In] set;
		}

		[DispId(-2147397628)]
		bool Selected {
			get;
			[param: In] set;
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

		/// <summary>
		/// All three values are VARIANTs: the result is returned directly, and date and status are
		/// filled through the out parameters.
		/// </summary>
		[DispId(65560)]
		[return: MarshalAs(UnmanagedType.Struct)]
		object GetValue([MarshalAs(UnmanagedType.Struct)] out object vrDate, [MarshalAs(UnmanagedType.Struct)] out object vrStatus);

		[DispId(65561)]
		short Rotation {
			get;
			[param: In] set;
		}

		[DispId(-2147397626)]
		bool Visible {
			get;
			[param: In] set;
		}

		[DispId(-2147397627)]
		bool Enabled {
			get;
			[param: In] set;
		}

		[DispId(65562)]
		bool EnableScript {
			get;
			[param: In] set;
		}

		[DispId(65563)]
		[return: MarshalAs(UnmanagedType.Interface)]
		IDualMultiState CreateMultiState([In] [MarshalAs(UnmanagedType.BStr)] string TagName);

		[DispId(65564)]
		bool Flip([In] pbFlipType FlipType);

		/// <summary>
		/// Late-bound callers find members by DispId alone, so each DispId must stay unique within
		/// this interface.
		/// </summary>
		[DispId(1)]
		void SetDefinition([In, MarshalAs(UnmanagedType.Interface)] ButtonDefinition iButtonDefinition);

		[DispId(2)]
		[return: MarshalAs(UnmanagedType.Interface)]
		ButtonDefinition GetDefinition();

		[DispId(65565)]
		string TypeModifier {
			[return: MarshalAs(UnmanagedType.BStr)]get;
			[param: In] [param: MarshalAs(UnmanagedType.BStr)] set;
		}

		[DispId(65566)]
		IDualNamedValues NamedValues {
			[return: MarshalAs(UnmanagedType.Interface)] get;
		}

		[DispId(65567)]
		IDualLayers Layers {
			[return: MarshalAs(UnmanagedType.Interface)] get;
		}

		[DispId(65568)]
		IDualConnectionPoints ConnectionPoints {
			[return: MarshalAs(UnmanagedType.Interface)] get;
		}

		[DispId(65569)]
		bool IsAttachedToConnector {
			get;
		}

		[DispId(65570)]
		bool IsConnected {
			get;
		}

		[DispId(65571)]
		[return: MarshalAs(UnmanagedType.Interface)]
		IDualConnectors GetConnectors();

		[DispId(65572)]
		IDualSymbolAttachments SymbolAttachments {
			[return: MarshalAs(UnmanagedType.Interface)] get;
		}

		[DispId(65573)]
		bool IsAttachedToSymbol {
			get;
		}

		[DispId(65574)]
		IDualSymbol AttachedToSymbol {
			[return: MarshalAs(UnmanagedType.Interface)] get;
		}

		[DispId(65575)]
		IDualSymbol AttachedToConnector {
			[return: MarshalAs(UnmanagedType.Interface)] get;
		}

		/// <summary>
		/// The result is a bare IUnknown, which the caller must cast to a known interface before
		/// use.
		/// </summary>
		[DispId(65576)]
		[return: MarshalAs(UnmanagedType.IUnknown)]
		object GetPIValue();
	}
}
