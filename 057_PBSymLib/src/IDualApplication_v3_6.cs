/*
 * Declares a COM-imported dual interface through which managed code drives an application-level
 * COM object. No member has a managed body: the runtime forwards each call across COM using the
 * marshaling attributes shown. Early-bound calls are bound by position, so declaration order is
 * vtable order after IDispatch's slots, while the DispId values serve late-bound IDispatch
 * callers. Several members return further interfaces of this library (process books, displays,
 * datasets, command bars, dock windows), which is how callers move from the application to its
 * contents.
 */
namespace PBSymLib
{
	using System;
	using System.Runtime.CompilerServices;
	using System.Runtime.InteropServices;
	
	
	/// <summary>
	/// The Guid must equal the interface identifier the COM object answers to in QueryInterface.
	/// Casting a runtime callable wrapper to this type throws InvalidCastException when the object
	/// does not implement that identifier.
	/// </summary>
	[ComImport()]
	[Guid("E37FE19D-F833-4910-B082-85B90BA57A91")]
	[TypeLibType((TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable))]
	public interface IDualApplication_v3_6 : PBSymLib.IDualApplication_v3_2
	{
		
		#region Properties
		
		/// <summary>
		/// Members are laid out slot by slot exactly as written. Inserting, removing or sorting
		/// them, even by DispId, shifts every later slot and sends early-bound calls to the wrong
		/// native function.
		/// </summary>
		[DispId(1)]
		PBSymLib.IDualProcBook ActiveProcBook
		{
			[return: MarshalAs(UnmanagedType.Interface)]
			[DispId(1)]
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			get;
		}
		
		[DispId(2)]
		PBSymLib.IDualDisplay ActiveDisplay
		{
			[return: MarshalAs(UnmanagedType.Interface)]
			[DispId(2)]
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			get;
		}
		
		/// <summary>
		/// Marshaled as a VARIANT, so the getter can return any variant type and the setter accepts
		/// any boxed value. A null reference crosses as an empty variant.
		/// </summary>
		[DispId(3)]
		object Caption
		{
			[return: MarshalAs(UnmanagedType.Struct)]
			[DispId(3)]
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			get;
			[param: In()]
			[param: MarshalAs(UnmanagedType.Struct)]
			[DispId(3)]
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			set;
		}
		
		[DispId(4)]
		string Version
		{
			[return: MarshalAs(UnmanagedType.BStr)]
			[DispId(4)]
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			get;
		}
		
		/// <summary>
		/// A bool with no MarshalAs uses the COM interop default here and in every bool member
		/// below. That default is a two-byte VARIANT_BOOL where true is -1, not a four-byte Win32
		/// BOOL.
		/// </summary>
		[DispId(5)]
		bool Redraw
		{
			[DispId(5)]
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			get;
			[param: In()]
			[DispId(5)]
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			set;
		}
		
		[DispId(6)]
		PBSymLib.IDualApplication Application
		{
			[return: MarshalAs(UnmanagedType.Interface)]
			[DispId(6)]
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			get;
		}
		
		[DispId(7)]
		PBSymLib.IDualApplication Parent
		{
			[return: MarshalAs(UnmanagedType.Interface)]
			[DispId(7)]
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			get;
		}
		
		[DispId(8)]
		short EnableLogging
		{
			[DispId(8)]
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			get;
			[param: In()]
			[DispId(8)]
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			set;
		}
		
		[DispId(9)]
		int LastErrorCode
		{
			[DispId(9)]
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			get;
		}
		
		[DispId(10)]
		string LastErrorMessage
		{
			[return: MarshalAs(UnmanagedType.BStr)]
			[DispId(10)]
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			get;
		}
		
		[DispId(11)]
		string FullName
		{
			[return: MarshalAs(UnmanagedType.BStr)]
			[DispId(11)]
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			get;
		}
		
		[DispId(12)]
		string Name
		{
			[return: MarshalAs(UnmanagedType.BStr)]
			[DispId(12)]
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			get;
		}
		
		[DispId(13)]
		bool Visible
		{
			[DispId(13)]
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			get;
			[param: In()]
			[DispId(13)]
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			set;
		}
		
		/// <summary>
		/// The result is a bare IDispatch typed as object, so callers reach its members only
		/// late-bound, for example through dynamic.
		/// </summary>
		[DispId(14)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.IDispatch)]
		object Font([In()] int wFont);
		
		/// <summary>
		/// Both strings cross as BSTRs that the marshaler allocates for the duration of the call. A
		/// null string is passed as a null BSTR.
		/// </summary>
		[DispId(15)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		
		bool LogMessage([In()] int wSeverity, [In()] [MarshalAs(UnmanagedType.BStr)] string bsModule, [In()] [MarshalAs(UnmanagedType.BStr)] string bsLogMessage);
		
		[DispId(16)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		
		bool Maximize();
		
		[DispId(17)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		
		bool Minimize();
		
		[DispId(18)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		
		bool Restore();
		
		[DispId(19)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		
		void Quit();
		
		[DispId(20)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		
		bool Refresh();
		
		/// <summary>
		/// IndexerName gives this accessor the CLR name get__xProcBooks. The index travels as a
		/// VARIANT and the result comes back as a bare IDispatch.
		/// </summary>
		[IndexerName("_xProcBooks")]
		[DispId(1610809345)]
		object this[[In()] [Optional()] [MarshalAs(UnmanagedType.Struct)] object vArg]
		{
			[return: MarshalAs(UnmanagedType.IDispatch)]
			[TypeLibFunc(TypeLibFuncFlags.FHidden)]
			[DispId(1610809345)]
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			get;
		}
		
		/// <summary>
		/// C# requires every indexer of a type to share one name, so this second indexed getter is
		/// written as a plain method. The get_ prefix and SpecialName give it the same shape as the
		/// accessor above.
		/// </summary>
		[SpecialName()]
		[TypeLibFunc(TypeLibFuncFlags.FHidden)]
		[DispId(1610809346)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.IDispatch)]
		object get__xDisplays([In()] [Optional()] [MarshalAs(UnmanagedType.Struct)] object vArg);
		
		[DispId(23)]
		object VBE
		{
			[return: MarshalAs(UnmanagedType.IDispatch)]
			[DispId(23)]
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			get;
		}
		
		[DispId(24)]
		bool FullScreen
		{
			[DispId(24)]
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			get;
			[param: In()]
			[DispId(24)]
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			set;
		}
		
		[DispId(25)]
		bool Runmode
		{
			[DispId(25)]
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			get;
			[param: In()]
			[DispId(25)]
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			set;
		}
		
		[DispId(26)]
		bool StatusBar
		{
			[DispId(26)]
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			get;
			[param: In()]
			[DispId(26)]
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			set;
		}
		
		[DispId(27)]
		object Addins
		{
			[return: MarshalAs(UnmanagedType.IDispatch)]
			[DispId(27)]
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			get;
		}
		
		[DispId(28)]
		PBSymLib.IDualDatasets Datasets
		{
			[return: MarshalAs(UnmanagedType.Interface)]
			[DispId(28)]
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			get;
		}
		
		/// <summary>
		/// DispIds 21 and 22 follow 28 in declaration order. The slot position, not the DispId,
		/// decides which native function an early-bound call reaches, so these must stay where they
		/// are.
		/// </summary>
		[DispId(21)]
		PBSymLib.IDualProcBooks ProcBooks
		{
			[return: MarshalAs(UnmanagedType.Interface)]
			[DispId(21)]
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			get;
		}
		
		[DispId(22)]
		PBSymLib.IDualDisplays Displays
		{
			[return: MarshalAs(UnmanagedType.Interface)]
			[DispId(22)]
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			get;
		}
		
		#endregion
		
		#region Methods
		
		/// <summary>
		/// No member uses PreserveSig, so a failing HRESULT from this or any other call surfaces as
		/// a COMException. Since this method returns nothing, that exception is its only failure
		/// signal.
		/// </summary>
		[TypeLibFunc(TypeLibFuncFlags.FHidden)]
		[DispId(29)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		
		void Publish([In()] [MarshalAs(UnmanagedType.BStr)] string LocalPath, [In()] [MarshalAs(UnmanagedType.BStr)] string URLLocation);
		
		[DispId(30)]
		PBSymLib.IDualCommandBars CommandBars
		{
			[return: MarshalAs(UnmanagedType.Interface)]
			[DispId(30)]
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			get;
		}
		
		/// <summary>
		/// All four arguments are optional VARIANTs, and C# callers may omit any of them, in which
		/// case Type.Missing is sent. The result is also a VARIANT, so its runtime type has to be
		/// checked before it is cast to string.
		/// </summary>
		[DispId(31)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.Struct)]
		object GetSaveAsFilename([In()] [Optional()] [MarshalAs(UnmanagedType.Struct)] object InitialFilename, [In()] [Optional()] [MarshalAs(UnmanagedType.Struct)] object FileFilter, [In()] [Optional()] [MarshalAs(UnmanagedType.Struct)] object FilterIndex, [In()] [Optional()] [MarshalAs(UnmanagedType.Struct)] object Title);
		
		/// <summary>
		/// Takes the same optional VARIANT filter, index and title arguments as GetSaveAsFilename,
		/// without the initial name, and likewise returns a VARIANT.
		/// </summary>
		[DispId(32)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.Struct)]
		object GetOpenFilename([In()] [Optional()] [MarshalAs(UnmanagedType.Struct)] object FileFilter, [In()] [Optional()] [MarshalAs(UnmanagedType.Struct)] object FilterIndex, [In()] [Optional()] [MarshalAs(UnmanagedType.Struct)] object Title);
		
		[DispId(33)]
		PBSymLib.IDualDockWindows DockWindows
		{
			[return: MarshalAs(UnmanagedType.Interface)]
			[DispId(33)]
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			get;
		}
		
		[DispId(34)]
		PBSymLib.IDualContextHandlers ContextHandlers
		{
			[return: MarshalAs(UnmanagedType.Interface)]
			[DispId(34)]
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			get;
		}
		
		/// <summary>
		/// The marshaler copies the BSTR the COM side writes into the out string and frees it. The
		/// bool result is separate from the HRESULT, which is turned into an exception on failure.
		/// </summary>
		[TypeLibFunc(TypeLibFuncFlags.FHidden)]
		[DispId(35)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		
		bool TranslateAPITimeString([In()] [MarshalAs(UnmanagedType.BStr)] string inString, [MarshalAs(UnmanagedType.BStr)]out string translatedString);
		
		/// <summary>
		/// The enum crosses COM as its underlying integer. A value outside the declared members
		/// still arrives, without error, as an unnamed pbTimeFormat value.
		/// </summary>
		[DispId(36)]
		PBSymLib.pbTimeFormat TimeFormat
		{
			[DispId(36)]
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			get;
		}
		
		[DispId(37)]
		int ReadyState
		{
			[DispId(37)]
			[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
			get;
		}
		#endregion
	}
}
