using System;
using System.Windows.Forms;
using OSIsoft.AF.EventFrame;

namespace OSIsoft.AF.UI
{
	/// <summary>
	/// Implementation of a TreeNode to create an AFTransfers node
	/// </summary>
	internal class AFTreeNodeTransfers : AFTreeNodeCollection
	{
		/// <summary>
		/// Constructor of a AFTreeNode for an AFNamedCollectionList derived object.
		/// </summary>
		/// <param name="treeview">AFTreeView control</param>
		/// <param name="parentNode">Parent of the AFTreeNode if any; null if there is no parent</param>
		/// <param name="afobject">Object for this node to represent</param>
		internal AFTreeNodeTransfers (AFTreeView treeview, TreeNode parentNode, AFNamedCollectionList<AFTransfer> afobject, Object afcontext)
			: base(treeview, parentNode, afobject, afcontext, null, true)
		{}

		/// <summary>
		/// Null when the represented object is not a transfer list.
		/// </summary>
		internal AFNamedCollectionList<AFTransfer> Transfers
		{get {return mAFObject as AFNamedCollectionList<AFTransfer>;}}
	}
}
