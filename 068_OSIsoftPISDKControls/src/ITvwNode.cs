/*
 * A tree node bound to a module database object and its server. It exposes state flags, menu
 * building, edit, delete, copy and drop checks, and it reports names, paths and persistence
 * strings for the clipboard.
 */
using System.Windows.Forms;
using System.Collections;

namespace OSIsoft.PISDK.Controls
{
	/// <summary>
	/// Tree node bound to a module database object.
	/// </summary>
	internal interface ITvwNode
	{
		object getMDBObject();
		object MDBObject { get; }
		bool IsCollapsed { get; set; }
		bool RefreshPending { get; set; }
		global::PISDK.Server MyServer { get; }
		TreeInstanceData TreeInstData { get; }
		bool MenuIsDisabled { get; set; }

		void disconnectFromMDB();
		bool isLeafNode();
		void expand();
		void setImage(int imageIndex);
		string getName();
		string getUID(bool getFromObject);
		MDBNodeTypes getNodeType();
		ContextMenu setMenuItems(ContextMenu nodeMenu, SortedList copyBuffer);
		int modifyMenuItem(ContextMenu menu, int mainMenu, int item, string name);
		ITvwNode makeNewNode(MDBNodeTypes newType);
		int deleteMe(MDBModifyTypes deleteAction);
		void deleteTree();
		/// <summary>
		/// Takes the buffered source nodes, the action that filled the buffer and the paste action
		/// to run, and returns an int status.
		/// </summary>
		int copyTo(SortedList source, MDBModifyTypes sourceAction, MDBModifyTypes copyAction);
		bool moduleEdit(MDBModifyTypes editAction);
		void updateNodes();
		void setSelected(bool select);
		bool getSelected();
		/// <summary>
		/// Fills three strings by reference, matching the three CBTextType kinds: names, paths and
		/// persistence.
		/// </summary>
		bool getNameAndPersistenceStrings(ref string names, ref string paths, ref string persists);
		DropTargetType isValidDropTarget(SortedList copyBuffer);
		bool isWriteable();
	}
}
