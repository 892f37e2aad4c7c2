using System;
using System.Windows.Forms;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.UnitsOfMeasure;
using OSIsoft.AF.UI.Search;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// Tree node that pages a long collection backward or forward when it is chosen.
    /// </summary>
    internal class AFTreeNodeCollectionPaging : AFTreeNode
    {
        internal AFTreeNodeCollectionPaging(AFTreeView treeview, TreeNode parentNode, CollectionPagingNode afobject)
            : base(treeview, parentNode, afobject, null, null)
        {
            Text = afobject == null ? string.Empty : AFHelper.GetName(afobject);
            TreeNodeCollection nodes = AFTreeNode.GetNodes(treeview, parentNode);
            if (nodes != null)
                nodes.Add(this);
        }

        internal CollectionPagingNode PagingNode
        {
            get { return mAFObject as CollectionPagingNode; }
        }

        protected override void InternalLoad()
        {
        }
    }
}
