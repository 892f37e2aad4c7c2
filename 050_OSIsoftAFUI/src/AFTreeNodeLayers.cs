/*
 * Tree node for a layers collection; it sorts the layers before the base collection load creates
 * their child nodes.
 */
using System;
using System.Windows.Forms;
using OSIsoft.AF;
using OSIsoft.AF.Modeling;

namespace OSIsoft.AF.UI
{
	internal class AFTreeNodeLayers : AFTreeNodeCollection
	{
		internal AFTreeNodeLayers(AFTreeView treeview, TreeNode parentNode, AFLayers afobject)
			: base(treeview, parentNode, afobject, null, null, true) { }

		internal AFLayers Layers { get { return mAFObject as AFLayers; } }

		protected override void InternalLoad() {
			if (this.Layers != null)
				this.Layers.Sort();
			base.InternalLoad();
		}
	}
}
