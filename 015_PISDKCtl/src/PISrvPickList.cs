namespace PISDKCtl
{
	using System.Runtime.InteropServices;

	// The pick list's coclass interface and event interface, which the other files of this
	// folder use and no file declared.

	[ComImport]
	[Guid("230CB066-81AF-40D7-97F3-109FB1842760")]
	[CoClass(typeof(PISrvPickListClass))]
	public interface PISrvPickList : _PISrvPickList, __PISrvPickList_Event
	{
	}

	[ComVisible(false)]
	[ComEventInterface(typeof(__PISrvPickList), typeof(__PISrvPickList_EventProvider))]
	public interface __PISrvPickList_Event
	{
		event __PISrvPickList_ClickEventHandler Click;
		event __PISrvPickList_KeyDownEventHandler KeyDown;
		event __PISrvPickList_KeyPressEventHandler KeyPress;
		event __PISrvPickList_KeyUpEventHandler KeyUp;
	}
}
