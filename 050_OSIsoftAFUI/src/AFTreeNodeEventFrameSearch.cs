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
    /// Tree node of a saved event frame search; its results are shown in the list.
    /// </summary>
    internal class AFTreeNodeEventFrameSearch : AFTreeNode
    {
        internal AFTreeNodeEventFrameSearch(AFTreeView treeview, TreeNode parentNode, AFEventFrameSearch afobject)
            : base(treeview, parentNode, afobject, null, null)
        {
            Text = afobject == null ? string.Empty : AFHelper.GetName(afobject);
            TreeNodeCollection nodes = AFTreeNode.GetNodes(treeview, parentNode);
            if (nodes != null)
                nodes.Add(this);
        }

        internal AFEventFrameSearch EventFrameSearch
        {
            get { return mAFObject as AFEventFrameSearch; }
        }

        protected override void InternalLoad()
        {
        }
    }
}
