/*
 * Leaf tree node for one enumeration set; InternalLoad is empty, so expanding the node creates no
 * child nodes.
 */
using System.Windows.Forms;
using OSIsoft.AF;
using OSIsoft.AF.Asset;

namespace OSIsoft.AF.UI
{
	internal class AFTreeNodeEnumerationSet : AFTreeNodeAFObject
	{
		internal AFTreeNodeEnumerationSet(AFTreeView treeview, TreeNode parentNode, AFEnumerationSet afobject)
			: base(treeview, parentNode, afobject, null, null, true) { }

		internal AFEnumerationSet EnumerationSet { get { return mAFObject as AFEnumerationSet; } }

		protected override void InternalLoad() {
		}
	}
}
