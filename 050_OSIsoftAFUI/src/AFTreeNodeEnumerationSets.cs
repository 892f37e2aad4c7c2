/*
 * Tree node for an enumeration sets collection; it adds only a typed accessor and leaves loading
 * to AFTreeNodeCollection.
 */
using System.Windows.Forms;
using OSIsoft.AF;
using OSIsoft.AF.Asset;

namespace OSIsoft.AF.UI
{
	internal class AFTreeNodeEnumerationSets : AFTreeNodeCollection
	{
		internal AFTreeNodeEnumerationSets(AFTreeView treeview, TreeNode parentNode, AFEnumerationSets afobject)
			: base(treeview, parentNode, afobject, null, null, true) { }

		internal AFEnumerationSets EnumerationSets { get { return mAFObject as AFEnumerationSets; } }
	}
}
