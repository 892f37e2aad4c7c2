/*
 * Declares managed views of COM types so .NET code can call a native object model through the
 * runtime's COM interop. Each member is an extern stub marked InternalCall, with no managed body:
 * the runtime marshals the arguments, calls the COM object and marshals the result back.
 * EndpointsClass is a creatable class whose methods hand back Endpoint interfaces.
 * IDualApplication describes an application object whose properties lead to further dual
 * interfaces such as procbooks, displays and datasets. The attributes fix how data crosses the
 * boundary: Struct means VARIANT, BStr means a COM string, and Interface or IDispatch gives the
 * pointer type.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

using System.Reflection;

using PBSymLib;
namespace PBSymLib
{
	/// <summary>
	/// Because of ComImport, the Guid serves as the CLSID, and `new EndpointsClass()` creates the
	/// COM object through CoCreateInstance. ClassInterfaceType.None means no class interface is
	/// generated, so callers work through the implemented interfaces. DefaultMember("Item")
	/// together with DispId(0) on Item makes Item the default member for late-bound callers.
	/// </summary>
	[Guid("A9A008D8-43BB-11D4-81C9-00C04F54000C")]
	[DefaultMember("Item")]
	[ComImport]
	[ClassInterface(ClassInterfaceType.None)]
	public class EndpointsClass : IDualEndpoints, Endpoints
	{
		/// <summary>
		/// Returns the new Endpoint as an interface pointer. How x and y are checked or stored is
		/// up to the COM object.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(1)]
		[return: MarshalAs(UnmanagedType.Interface)]
		public extern virtual Endpoint Add([In] int x, [In] int y);

		/// <summary>
		/// vArg is passed as a VARIANT, so callers can pass any type that marshals to one. The COM
		/// object decides which endpoint it selects.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(2)]
		public extern virtual void Remove([In][MarshalAs(UnmanagedType.Struct)] object vArg);

		/// <summary>
		/// Same as Add, except that wBeforeItem sets where the new endpoint goes.
		/// </summary>
		[DispId(3)]
		[return: MarshalAs(UnmanagedType.Interface)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual Endpoint Insert([In] int wBeforeItem, [In] int x, [In] int y);

		/// <summary>
		/// Takes a VARIANT, which lets a whole array be passed in a single call.
		/// </summary>
		[DispId(4)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public extern virtual void AddArray([In][MarshalAs(UnmanagedType.Struct)] object vArg);

		/// <summary>
		/// DispId 0 is the dispatch id of the default value, so the COM side treats a late-bound
		/// `collection(selector)` as a call to Item.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(0)]
		[return: MarshalAs(UnmanagedType.Interface)]
		public extern virtual Endpoint Item([In][MarshalAs(UnmanagedType.Struct)] object vSelector);
	}

	/// <summary>
	/// Each inherited member is declared again with `new` because the CLR does not place members
	/// inherited by a COM interface in the derived vtable. Declaration order sets the vtable slots,
	/// which is why DispId 21 and 22 come after 28. Reordering, inserting or removing a member
	/// shifts the slots, and early-bound calls would then reach the wrong native method.
	/// </summary>
	[ComImport]
	[Guid("D7C84FF9-3BDE-45C8-B775-F4C161DCAAE9")]
	[TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
	public interface IDualApplication : IDualApplication_v3_6
	{
		[DispId(1)]
		new IDualProcBook ActiveProcBook
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(1)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}

		[DispId(2)]
		new IDualDisplay ActiveDisplay
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(2)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}

		/// <summary>
		/// This is a VARIANT rather than a string, so both get and set go through a boxed object.
		/// </summary>
		[DispId(3)]
		new object Caption
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(3)]
			[return: MarshalAs(UnmanagedType.Struct)]
			get;
			[param: In]
			[param: MarshalAs(UnmanagedType.Struct)]
			[DispId(3)]
			[MethodImpl(MethodImplOptions.InternalCall)]
			set;
		}

		[DispId(4)]
		new string Version
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(4)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
		}

		[DispId(5)]
		new bool Redraw
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(5)]
			get;
			[param: In]
			[DispId(5)]
			[MethodImpl(MethodImplOptions.InternalCall)]
			set;
		}

		[DispId(6)]
		new IDualApplication Application
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(6)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}

		[DispId(7)]
		new IDualApplication Parent
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(7)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}

		/// <summary>
		/// A short here marshals as a 16-bit integer. Changing it to bool or int changes the native
		/// signature.
		/// </summary>
		[DispId(8)]
		new short EnableLogging
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(8)]
			get;
			[param: In]
			[DispId(8)]
			[MethodImpl(MethodImplOptions.InternalCall)]
			set;
		}

		/// <summary>
		/// Read together with LastErrorMessage. Both are read-only here.
		/// </summary>
		[DispId(9)]
		new int LastErrorCode
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(9)]
			get;
		}

		[DispId(10)]
		new string LastErrorMessage
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(10)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
		}

		[DispId(11)]
		new string FullName
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(11)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
		}

		[DispId(12)]
		new string Name
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(12)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
		}

		[DispId(13)]
		new bool Visible
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(13)]
			get;
			[param: In]
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(13)]
			set;
		}

		/// <summary>
		/// Returns a late-bound IDispatch, not a typed interface, so callers get a plain object.
		/// </summary>
		[return: MarshalAs(UnmanagedType.IDispatch)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(14)]
		new object Font([In] int wFont);

		/// <summary>
		/// The bool return maps the native result into a managed boolean, and the two strings are
		/// passed as BSTRs.
		/// </summary>
		[DispId(15)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		new bool LogMessage([In] int wSeverity, [In][MarshalAs(UnmanagedType.BStr)] string bsModule, [In][MarshalAs(UnmanagedType.BStr)] string bsLogMessage);

		[DispId(16)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		new bool Maximize();

		[DispId(17)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		new bool Minimize();

		[DispId(18)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		new bool Restore();

		[DispId(19)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		new void Quit();

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(20)]
		new bool Refresh();

		/// <summary>
		/// The hidden parameterized property is exposed as the interface's one indexer. IndexerName
		/// gives its accessor the name get__xProcBooks. vArg is optional, so the indexer can be
		/// called without an argument.
		/// </summary>
		[IndexerName("_xProcBooks")]
		[DispId(1610809345)]
		new object this[[In][Optional][MarshalAs(UnmanagedType.Struct)] object vArg]
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[TypeLibFunc(TypeLibFuncFlags.FHidden)]
			[DispId(1610809345)]
			[return: MarshalAs(UnmanagedType.IDispatch)]
			get;
		}

		/// <summary>
		/// C# allows only one indexer name per signature, so this second hidden parameterized
		/// getter is written as a plain method. SpecialName marks it as an accessor.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(1610809346)]
		[return: MarshalAs(UnmanagedType.IDispatch)]
		[TypeLibFunc(TypeLibFuncFlags.FHidden)]
		[SpecialName]
		new object get__xDisplays([In][Optional][MarshalAs(UnmanagedType.Struct)] object vArg);

		[DispId(23)]
		new object VBE
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(23)]
			[return: MarshalAs(UnmanagedType.IDispatch)]
			get;
		}

		[DispId(24)]
		new bool FullScreen
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(24)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(24)]
			[param: In]
			set;
		}

		[DispId(25)]
		new bool Runmode
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(25)]
			get;
			[DispId(25)]
			[param: In]
			[MethodImpl(MethodImplOptions.InternalCall)]
			set;
		}

		[DispId(26)]
		new bool StatusBar
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(26)]
			get;
			[DispId(26)]
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In]
			set;
		}

		[DispId(27)]
		new object Addins
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(27)]
			[return: MarshalAs(UnmanagedType.IDispatch)]
			get;
		}

		[DispId(28)]
		new IDualDatasets Datasets
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(28)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}

		/// <summary>
		/// Declared here, after DispId 28, because the vtable position comes from declaration order
		/// and not from the dispatch id.
		/// </summary>
		[DispId(21)]
		new IDualProcBooks ProcBooks
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(21)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}

		[DispId(22)]
		new IDualDisplays Displays
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(22)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(29)]
		[TypeLibFunc(TypeLibFuncFlags.FHidden)]
		new void Publish([In][MarshalAs(UnmanagedType.BStr)] string LocalPath, [In][MarshalAs(UnmanagedType.BStr)] string URLLocation);

		[DispId(30)]
		new IDualCommandBars CommandBars
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(30)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}

		/// <summary>
		/// Each parameter is an optional VARIANT, so any of them can be left out. The result also
		/// comes back as a VARIANT, which leaves its runtime type to the COM object.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(31)]
		[return: MarshalAs(UnmanagedType.Struct)]
		new object GetSaveAsFilename([In][Optional][MarshalAs(UnmanagedType.Struct)] object InitialFilename, [In][Optional][MarshalAs(UnmanagedType.Struct)] object FileFilter, [In][Optional][MarshalAs(UnmanagedType.Struct)] object FilterIndex, [In][Optional][MarshalAs(UnmanagedType.Struct)] object Title);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Struct)]
		[DispId(32)]
		new object GetOpenFilename([In][Optional][MarshalAs(UnmanagedType.Struct)] object FileFilter, [In][Optional][MarshalAs(UnmanagedType.Struct)] object FilterIndex, [In][Optional][MarshalAs(UnmanagedType.Struct)] object Title);

		[DispId(33)]
		new IDualDockWindows DockWindows
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(33)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}

		[DispId(34)]
		new IDualContextHandlers ContextHandlers
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(34)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}

		/// <summary>
		/// The result comes back through two channels: the bool return and the translatedString out
		/// parameter, which is a BSTR.
		/// </summary>
		[TypeLibFunc(TypeLibFuncFlags.FHidden)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(35)]
		new bool TranslateAPITimeString([In][MarshalAs(UnmanagedType.BStr)] string inString, [MarshalAs(UnmanagedType.BStr)] out string translatedString);

		/// <summary>
		/// pbTimeFormat is an enum, marshaled as its underlying integer value.
		/// </summary>
		[DispId(36)]
		new pbTimeFormat TimeFormat
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(36)]
			get;
		}

		/// <summary>
		/// A plain int is returned. What its values mean is not defined in this code.
		/// </summary>
		[DispId(37)]
		new int ReadyState
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(37)]
			get;
		}

		[DispId(38)]
		new bool KeepSnapshots
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(38)]
			get;
		}
	}
}
