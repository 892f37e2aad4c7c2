namespace PISDKCtl
{
	using System.Runtime.InteropServices;

	// The tree control's coclass interfaces, event interface, node interface and enums, which the
	// other files of this folder use and no file declared. The folder has no callers, so the node
	// interface and the enums carry no members of their own.

	[ComImport]
	[Guid("EE686A03-1572-4501-ABCA-0D4790EBC01A")]
	[CoClass(typeof(MDBTreeClass))]
	public interface MDBTree : _MDBTree, __MDBTree_Event
	{
	}

	[ComVisible(false)]
	public interface __MDBTree_Event
	{
		event __MDBTree_dataModifiedEventEventHandler dataModifiedEvent;
		event __MDBTree_dblClickEventEventHandler dblClickEvent;
		event __MDBTree_dragEndEventEventHandler dragEndEvent;
		event __MDBTree_dragStartEventEventHandler dragStartEvent;
		event __MDBTree_errorEventEventHandler errorEvent;
	}

	[ComImport]
	[TypeLibType(4288)]
	[Guid("4BBEE002-EAB2-440B-8B17-B54554DA66E1")]
	public interface MDBNode
	{
	}

	[ComImport]
	[Guid("E939EADB-7E02-410B-8465-08922BCE8B6A")]
	[CoClass(typeof(ModuleItemClass))]
	public interface ModuleItem : _ModuleItem
	{
	}

	[ComImport]
	[Guid("DFD2E158-233A-427D-B41D-057454D07176")]
	[CoClass(typeof(ModulesCollectionClass))]
	public interface ModulesCollection : _ModulesCollection
	{
	}

	public enum MDBNodeTypes
	{
	}

	public enum MDBStyles
	{
	}

	public enum MDBPathNameStyles
	{
	}

	public enum MDBModifyTypes
	{
	}
}
