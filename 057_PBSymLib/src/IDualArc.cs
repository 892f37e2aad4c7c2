/*
 * Declares a COM-imported dual interface that extends IDualArc_v3_7 with methods only. The runtime
 * forwards each call to the COM object by slot position in declaration order, so reordering
 * members changes which native function is called. Values cross as VARIANTs, BSTRs and interface
 * pointers, and several methods exchange this library's multi-state and connector objects.
 */
namespace PBSymLib
{
	using System;
	using System.Runtime.CompilerServices;
	using System.Runtime.InteropServices;
	
	
	/// <summary>
	/// The Guid must equal the interface identifier the COM object implements, or casting a wrapper
	/// to IDualArc fails.
	/// </summary>
	[ComImport()]
	[Guid("837DF8DC-1433-4D07-BCA4-57E6390C1345")]
	[TypeLibType((TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable))]
	public interface IDualArc : PBSymLib.IDualArc_v3_7
	{
		
		#region Methods
		
		[DispId(65551)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		
		bool GetCapability([In()] int lCapabilityID);
		
		[DispId(65552)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.BStr)]
		string GetTagName([In()] int lTagNumber);
		
		/// <summary>
		/// Date and status are passed in as VARIANTs here, while GetValue below returns them
		/// through out parameters; the two occupy separate slots and DispIds.
		/// </summary>
		[TypeLibFunc(TypeLibFuncFlags.FHidden)]
		[DispId(65553)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.Struct)]
		object _xGetValue([In()] [MarshalAs(UnmanagedType.Struct)] object vrDate, [In()] [MarshalAs(UnmanagedType.Struct)] object vrStatus);
		
		[DispId(65554)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		
		bool SetName([In()] [MarshalAs(UnmanagedType.BStr)] string lpszName);
		
		[DispId(65555)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		
		bool SetTimeRange([In()] [MarshalAs(UnmanagedType.BStr)] string lpszStartTime, [In()] [MarshalAs(UnmanagedType.BStr)] string lpszEndTime);
		
		[DispId(65556)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.Interface)]
		IDualMultiState GetMultiState();
		
		/// <summary>
		/// Both argument and result are bare IDispatch pointers, so any COM object may be supplied.
		/// The result is usable late-bound, or as IDualMultiState only if the object answers to
		/// that interface.
		/// </summary>
		[DispId(65557)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.IDispatch)]
		object SetMultiState([In()] [MarshalAs(UnmanagedType.IDispatch)] object idisp);
		
		[DispId(65558)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		
		bool MakeStatic();
		
		[DispId(65559)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		
		bool DefineMSProperties();
		
		/// <summary>
		/// Out without ref means the caller's variables need no initial value and nothing is
		/// marshaled in. Both are filled from VARIANTs the COM side writes, alongside the returned
		/// VARIANT.
		/// </summary>
		[DispId(65560)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.Struct)]
		object GetValue([Out()] [MarshalAs(UnmanagedType.Struct)] out object vrDate, [Out()] [MarshalAs(UnmanagedType.Struct)] out object vrStatus);
		
		[DispId(65563)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.Interface)]
		IDualMultiState CreateMultiState([In()] [MarshalAs(UnmanagedType.BStr)] string TagName);
		
		/// <summary>
		/// The flip type crosses as the enum's underlying integer.
		/// </summary>
		[DispId(65564)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		
		bool Flip([In()] PBSymLib.pbFlipType FlipType);
		
		[DispId(65571)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.Interface)]
		IDualConnectors GetConnectors();
		
		/// <summary>
		/// Returned as IUnknown, so no IDispatch support is implied; callers cast the wrapper to a
		/// known interface to use it.
		/// </summary>
		[DispId(65576)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.IUnknown)]
		object GetPIValue();
		#endregion
	}
}
