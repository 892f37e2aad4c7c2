/*
 * Links the tree's nodes to the object that owns the module database tree. That object resets and
 * refreshes the tree for a list of server names and opens servers by name. It also reports view
 * flags and instance data, carries out modify actions and server events, and converts selected
 * nodes to and from drag-and-drop data.
 */
using System.Windows.Forms;
using System.Collections;
using System.Drawing.Imaging;
using PISDKDlg;
using PISDK;
using PITimeServer;

namespace OSIsoft.PISDK.Controls
{
	/// <summary>
	/// Summary description for IModuleDB.
	/// </summary>
	internal interface IModuleDB
	{
		void reset(string[] serverNames, bool forceInit);
		void refreshTree();
		global::PISDK.Server openServerByName(string serverName);

		
		//	ModuleDBbase style stuff
		//
		void expandNode(ITvwNode node);
		/// <summary>
		/// Sets both flags through out parameters, so callers get both from one call.
		/// </summary>
		void getViewModes(out bool viewOnly, out bool valueView);
		bool isSecondaryNode(global::PISDK.Server membServer, string servName);
		bool isAliasDisabled();
		bool isPropertyDisabled();
		bool isPIUnitsOnly();
		bool isHeaderDisabled();
		bool isOSIDisabled();
		bool showDataValues();
		bool autoExpandAP();
		PITimeServer.PITime getLastQueryDate();
		MDBTreeNet getMDBTreeReference();
		TreeInstanceData getInstanceData();
		bool useUpdateThreads();

		
		//	ModuleDB stuff
		//
		int invokeDBModify(MDBModifyTypes modifyAction, MDBNodeTypes nodeType);
		/// <summary>
		/// The invokeDBModify overloads differ only in the extra node type or clipboard flag; each
		/// returns an int status.
		/// </summary>
		int invokeDBModify(MDBModifyTypes modifyAction);
		int invokeDBModify(MDBModifyTypes modifyAction, bool doClipboard);
		void setSourceActionType(MDBModifyTypes modifyAction); 
		void handleDBEvent(global::PISDK.PIEventObject evt, global::PISDK.Server piServer);
		void makeRootNodes(TreeNode[] rootNodes);
		ITvwNode getModuleByPath(string fullPath, bool makeVisible);

		ITvwNode makeBaseNodeForType(MDBNodeTypes nodeType);
		/// <summary>
		/// makeDataObject pairs with restoreFromDatObject: the first packs a SortedList of selected
		/// nodes into DragDropData, and the second rebuilds a SortedList from an IDataObject.
		/// </summary>
		DragDropData makeDataObject(SortedList selectedNodes);
		SortedList restoreFromDatObject(IDataObject iData);
		void Dispose();
	}
}
