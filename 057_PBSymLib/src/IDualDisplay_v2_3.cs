/*
 * Declares a dual COM interface through which managed code drives a window-like object of an
 * unmanaged server. Through it, callers can read and set position and size, set a viewport and
 * time range, minimize, restore or close the window, use the clipboard, save and print, and reach
 * collections such as symbols, datasets and layers. The runtime's COM interop carries each call,
 * binding by declaration order to a vtable slot or by DispId through IDispatch. Every inherited
 * member is declared again with `new`, and two further members are appended at the end.
 */
namespace PBSymLib
{
	using System;
	using System.Runtime.InteropServices;
	using System.Runtime.CompilerServices;

	/// <summary>
	/// ComImport means the runtime supplies no implementation: an instance comes only from casting
	/// a COM object, and that cast fails unless the server answers QueryInterface for this Guid.
	/// </summary>
	[ComImport]
	[Guid("A2BB409A-2476-4BDD-9F23-A922B95CAFAF")]
	[InterfaceType(ComInterfaceType.InterfaceIsDual)]
	[TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
	public interface IDualDisplay_v2_3 : IDualDisplay_v2_2
	{
		#region IDualDisplay
		/// <summary>
		/// `new` is required on each inherited member. A managed ComImport interface does not take
		/// its base's vtable slots, so the base members are repeated first, in the base's sequence.
		/// </summary>
		[DispId(1)]
		new IDualApplication Application { [MethodImpl(MethodImplOptions.InternalCall)]get; }
		[DispId(2)]
		new int BackgroundColor { [MethodImpl(MethodImplOptions.InternalCall)]get; [MethodImpl(MethodImplOptions.InternalCall)]set; }
		[DispId(3)]
		new string EndTime { [MethodImpl(MethodImplOptions.InternalCall)]get; }
		[DispId(4)]
		new string StartTime { [MethodImpl(MethodImplOptions.InternalCall)]get; }
		[DispId(5)]
		new IDualEntry Entry { [MethodImpl(MethodImplOptions.InternalCall)]get; }
		[DispId(6)]
		new int Height { [MethodImpl(MethodImplOptions.InternalCall)]get; [MethodImpl(MethodImplOptions.InternalCall)]set; }
		[DispId(7)]
		new int Left { [MethodImpl(MethodImplOptions.InternalCall)]get; [MethodImpl(MethodImplOptions.InternalCall)]set; }
		[DispId(8)]
		new int Top { [MethodImpl(MethodImplOptions.InternalCall)]get; [MethodImpl(MethodImplOptions.InternalCall)]set; }
		[DispId(9)]
		new int Width { [MethodImpl(MethodImplOptions.InternalCall)]get; [MethodImpl(MethodImplOptions.InternalCall)]set; }
		[DispId(12)]
		new object Parent { [MethodImpl(MethodImplOptions.InternalCall)][return: MarshalAs(UnmanagedType.IDispatch)]get; }
		[DispId(13)]
		new int ViewTop { [MethodImpl(MethodImplOptions.InternalCall)]get; }
		[DispId(14)]
		new int ViewLeft { [MethodImpl(MethodImplOptions.InternalCall)]get; }
		[DispId(15)]
		new int ViewHeight { [MethodImpl(MethodImplOptions.InternalCall)]get; }
		[DispId(16)]
		new int ViewWidth { [MethodImpl(MethodImplOptions.InternalCall)]get; }
		[DispId(17)]
		new bool SetTimeRange([In, MarshalAs(UnmanagedType.BStr)] string bsStart, [In, MarshalAs(UnmanagedType.BStr)] string bsEnd);
		/// <summary>
		/// Hidden members still occupy their vtable position even though type-library browsers hide
		/// them, so they cannot be dropped.
		/// </summary>
		[DispId(1610809358)]
		[TypeLibFunc(TypeLibFuncFlags.FHidden)]
		new bool _xScroll([In]short nAmountToScroll, [In]short fyAmountToScroll);
		[DispId(19)]
		new bool Minimize();
		[DispId(20)]
		new bool Maximize();
		[DispId(21)]
		new bool Restore();
		[DispId(22)]
		new void Close([In, MarshalAs(UnmanagedType.Struct)] object vArg);
		[DispId(23)]
		new void Refresh();
		[DispId(24)]
		new bool Copy();
		[DispId(25)]
		new bool Cut();
		[DispId(26)]
		new bool Delete();
		[DispId(27)]
		new void Paste();
		[DispId(28)]
		new bool Revert();
		[DispId(1610809352)]
		[TypeLibFunc(TypeLibFuncFlags.FHidden)]
		new void _xPrintOut([In, Optional, MarshalAs(UnmanagedType.Struct)]object varArg);
		[DispId(30)]
		new void PrintPreview();
		[DispId(31)]
		new bool SetViewPort([In]int nTop, [In]int nLeft, [In]int nHeight, [In]int nWidth);
		/// <summary>
		/// IndexerName gives the indexer the CLR name _xSymbols. The optional object is marshaled
		/// as a VARIANT, and an omitted argument arrives as Type.Missing.
		/// </summary>
		[IndexerName("_xSymbols")]
		[DispId(1610809348)]
		new object this[[In, Optional, MarshalAs(UnmanagedType.Struct)] object vArg] { [MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc(TypeLibFuncFlags.FHidden)][return: MarshalAs(UnmanagedType.IDispatch)]get; }
		[DispId(1610809349)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		[TypeLibFunc(TypeLibFuncFlags.FHidden)]
		[return: MarshalAs(UnmanagedType.IDispatch)]
		new object get__xSelectedSymbols([In, Optional, MarshalAs(UnmanagedType.Struct)] object vArg);
		[DispId(34)]
		new bool Save();
		[DispId(35)]
		new bool SaveAs([In, MarshalAs(UnmanagedType.BStr)] string szFileName, [In, Optional] pbpdFILEFORMAT vFileFormat);
		[DispId(36)]
		new IDualOLEObjects OLEObjects { [MethodImpl(MethodImplOptions.InternalCall)]get; }
		[DispId(37)]
		new void Activate();
		[DispId(38)]
		new void SetScrollBars([In]  pbScrollBarStatus Runmode, [In]  pbScrollBarStatus BuildMode);
		/// <summary>
		/// The out values come back as plain ints, while SetScrollBars takes the enum. Callers cast
		/// between them when round-tripping a setting.
		/// </summary>
		[DispId(39)]
		new void GetScrollBars(out int Runmode, out int BuildMode);
		/// <summary>
		/// UnmanagedType.Struct on an object means a VARIANT, so Zoom may hold any
		/// variant-compatible type rather than only a number.
		/// </summary>
		[DispId(40)]
		new object Zoom { [MethodImpl(MethodImplOptions.InternalCall)][return: MarshalAs(UnmanagedType.Struct)]get; [MethodImpl(MethodImplOptions.InternalCall)]set; }
		[DispId(41)]
		new string Path { [MethodImpl(MethodImplOptions.InternalCall)][return: MarshalAs(UnmanagedType.BStr)]get; }
		[DispId(42)]
		new  bool ReadOnly { [MethodImpl(MethodImplOptions.InternalCall)]get; [MethodImpl(MethodImplOptions.InternalCall)]set; }
		[DispId(43)]
		new bool Modified { [MethodImpl(MethodImplOptions.InternalCall)]get; [MethodImpl(MethodImplOptions.InternalCall)]set; }
		[DispId(44)]
		new bool IsPDI { [MethodImpl(MethodImplOptions.InternalCall)]get; }
		/// <summary>
		/// DispIds here run out of numeric order: 32 and 33 follow 44, and 29 comes after them.
		/// Slot order follows the declaration, not the DispId.
		/// </summary>
		[DispId(32)]
		new IDualSymbols Symbols { [MethodImpl(MethodImplOptions.InternalCall)]get; }
		[DispId(33)]
		new IDualSelectedSymbols SelectedSymbols { [MethodImpl(MethodImplOptions.InternalCall)]get; }
		[DispId(29)]
		new void PrintOut();
		/// <summary>
		/// let_MouseIcon and the MouseIcon accessors all carry DispId 45. Late-bound calls
		/// therefore reach one dispatch member, while early binding uses a separate vtable slot for
		/// each.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(45)]
		[TypeLibFunc(TypeLibFuncFlags.FBindable)]
		new void let_MouseIcon([In, MarshalAs(UnmanagedType.Interface), ComAliasName("stdole.IPictureDisp")]stdole.IPictureDisp retval);
		new stdole.IPictureDisp MouseIcon { [MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(45)]
		[TypeLibFunc(TypeLibFuncFlags.FBindable)]get; [MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(45)]
		[TypeLibFunc(TypeLibFuncFlags.FBindable)]set; }
		[DispId(46)]
		new pbMousePointer MousePointer { [MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc(TypeLibFuncFlags.FBindable)]get; [MethodImpl(MethodImplOptions.InternalCall)]set; }
		[DispId(47)]
		new IDualDatasets Datasets { [MethodImpl(MethodImplOptions.InternalCall)]get; }
		[DispId(48)]
		new IDualNamedValues NamedValues { [MethodImpl(MethodImplOptions.InternalCall)]get; }
		[DispId(49)]
		new IDualLayers Layers { [MethodImpl(MethodImplOptions.InternalCall)]get; }
		[DispId(50)]
		new IDualContextHandlers ContextHandlers { [MethodImpl(MethodImplOptions.InternalCall)]get; }
		[DispId(51)]
		new bool DisplayServerTimeZone { [MethodImpl(MethodImplOptions.InternalCall)]get; [MethodImpl(MethodImplOptions.InternalCall)]set; }
		[DispId(52)]
		new void RerouteSelectedConnectors();
		/// <summary>
		/// These two members are the only ones without `new`; they belong to this interface alone.
		/// They sit after every inherited member so the inherited slots keep their positions.
		/// </summary>
		[DispId(53)]
		pbWindowState WindowState { [MethodImpl(MethodImplOptions.InternalCall)]get; }
		/// <summary>
		/// This is the final vtable slot, so any further member has to go after it.
		/// </summary>
		[DispId(54)]
		bool EnableConnectorAttachments { [MethodImpl(MethodImplOptions.InternalCall)]get; [MethodImpl(MethodImplOptions.InternalCall)]set; }
		#endregion IDualDisplay
	}
}
