/*
 * Leaf tree node for one layer; InternalLoad creates nothing, so the node never gets children.
 */
using System.Windows.Forms;
using OSIsoft.AF;
using OSIsoft.AF.Modeling;

namespace OSIsoft.AF.UI
{
	internal class AFTreeNodeLayer : AFTreeNodeAFObject
	{
		internal AFTreeNodeLayer(AFTreeView treeview, TreeNode parentNode, AFLayer afobject)
			: base(treeview, parentNode, afobject, null, null, true) { }

		internal AFLayer Layer { get { return mAFObject as AFLayer; } }

		protected override void InternalLoad() {
		}
	}
}
