/*
 * Declares managed delegate types whose parameters copy the matching __MDBTree callbacks,
 * including marshaling attributes and by-ref passing, so a handler receives and can write back the
 * same arguments the control sends. ComVisible(false) keeps them from being exposed to COM.
 */
namespace PISDKCtl
{
	using System.Runtime.InteropServices;

	[ComVisible(false)]
	public delegate void __MDBTree_dataModifiedEventEventHandler([In, Out] ref MDBModifyTypes actionType, [In, Out, MarshalAs(UnmanagedType.IDispatch)] ref object srcModule, [In, Out, MarshalAs(UnmanagedType.IDispatch)] ref object destModule, [In, Out] ref MDBNodeTypes srcType, [In, Out] ref MDBNodeTypes destType);

	[ComVisible(false)]
	public delegate void __MDBTree_dblClickEventEventHandler();

	[ComVisible(false)]
	public delegate void __MDBTree_dragEndEventEventHandler([In, Out] ref MDBNodeTypes dstType, [In, Out, MarshalAs(UnmanagedType.IDispatch)] ref object dstModule);

	[ComVisible(false)]
	public delegate void __MDBTree_dragStartEventEventHandler([In, Out, MarshalAs(UnmanagedType.Interface)] ref MDBNode treeNode);

	[ComVisible(false)]
	public delegate void __MDBTree_errorEventEventHandler([In, Out, MarshalAs(UnmanagedType.BStr)] ref string errMsg);

}
